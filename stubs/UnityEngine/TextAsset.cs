// Stand-in for the Unity engine (not the engine): a text file asset.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }
}

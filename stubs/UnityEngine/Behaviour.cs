// Stand-in for the Unity engine (not the engine): a Component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true, awoken, started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (destroyed || !awoken || !gameObject.activeInHierarchy) return;
                Messages.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        // The object became active (or the behaviour was added to an active one): Awake the first time, then OnEnable.
        internal void Activate()
        {
            if (!awoken) { awoken = true; Messages.Call(this, "Awake"); }
            if (m_Enabled && !destroyed && gameObject.activeInHierarchy) Messages.Call(this, "OnEnable");
        }
    }
}

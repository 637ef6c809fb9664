/// <summary>
/// 拾取宠物道具（给UI）
/// </summary>
public class PickUpPetEvent : GameEvent
{
    /// <summary>
    /// Own dispatch key, hiding GameEvent.Name; listeners register under PICK_UP_PET_EVT.
    /// </summary>
    new public const string Name = "PICK_UP_PET_EVT";

    public int petId;

    public PickUpPetEvent(int _petId) : base(Name)
    {
        petId = _petId;
    }
}

/// <summary>
/// Objects a player triggers, with select and unselect hooks.
/// </summary>
public interface IActionTrigger
{
    void Trigger(PlayerHub hub);
    void Select();
    void UnSelect();
}

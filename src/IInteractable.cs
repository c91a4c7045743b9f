/// <summary>
/// Objects that PlayerInteract selects on change and interacts with.
/// </summary>
public interface IInteractable
{
    void Interact(PlayerHub hub);
    void Select();
    void UnSelect();
}

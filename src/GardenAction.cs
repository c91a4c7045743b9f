/// <summary>
/// Player actions, used as animation requests such as Pickup and Drop.
/// </summary>
public enum GardenAction
{
    None = 0,
    Pickup = 1,
    Drop = 2,
    Plow = 3,
    Seed = 4,
    Water = 5,
    Ready = 6,
    Cheer = 7,
    Dance = 8,
    Twerk = 9,
}

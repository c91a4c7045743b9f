/// <summary>
/// Vegetable kinds matched by requests; Carrot is the only one.
/// </summary>
public enum VegetableType
{
    Carrot = 0,
}

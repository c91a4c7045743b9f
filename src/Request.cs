/// <summary>
/// Wraps a RequestModel, exposing only its vegetable type read-only.
/// </summary>
public class Request
{
    private RequestModel model;

    public VegetableType VegetableType => model.vegetableType;

    public Request(RequestModel model)
    {
        this.model = model;
    }
}

/*
 * Asset holding the vegetable type that a request asks for.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RequestModel", menuName = "Hyper Garden/RequestModel")]
public class RequestModel : ScriptableObject
{
    public VegetableType vegetableType;
}

/*
 * Asset that maps each vegetable type to a list of prefabs ordered by quality.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "VegetableManager", menuName = "Hyper Garden/VegetableManager")]
public class VegetableManager : ScriptableObject
{
    public NativeSerializableDictionary.SerializableDictionary<VegetableType, List<GameObject>> vegetables =
        new NativeSerializableDictionary.SerializableDictionary<VegetableType, List<GameObject>>();

    /// <summary>
    /// Returns null when the type has no prefabs. Quality is clamped to the list, so with four
    /// prefabs 2 gives index 2 and 9 gives index 3.
    /// </summary>
    public GameObject GetPrefab(VegetableType vegetableType, int vegetableQuality)
    {
        List<GameObject> list = vegetables.GetValue(vegetableType);
        if (list == null || list.Count <= 0)
            return null;
        int index = Mathf.Clamp(vegetableQuality, 0, list.Count - 1);
        return list[index];
    }
}

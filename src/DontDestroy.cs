/*
 * Keeps this GameObject alive across scene loads from its first Start.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}

using UnityEngine;

[CreateAssetMenu(fileName = "MGData", menuName = "Hyper Garden/MGData")]
public class MGData : ScriptableObject
{
    /// <summary>
    /// The mini-game; its name is the scene to load.
    /// </summary>
    [SerializeField] internal MinigameEnum minigame;

    public string sceneName => minigame.ToString();
}

/*
 * A ScriptableObject asset that carries the lobby's players into later scenes. It stores each
 * player's index and paired devices, which GardenGameManager reads to spawn the players again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenu(fileName = "PlayerInfoManager", menuName = "Hyper Garden/PlayerInfoManager")]
public class PlayerInfoManager: ScriptableObject
{
    [SerializeField]
    internal List<PlayerInfo> Players;

    [SerializeField] internal List<PlayerMaterialCollection> Materials;


    internal void RegisterPlayers(List<PlayerInput> players)
    {
        var infos = new List<PlayerInfo>();

        foreach (var p in players)
        {
            var info = new PlayerInfo()
            {
                PlayerIndex = p.playerIndex
            };
            info.SetDevices(p.devices.ToArray());

            infos.Add(info);
        }

        // The list is replaced as a whole, so players from an earlier lobby do not remain.
        Players = infos;
    }
}

[System.Serializable]
class PlayerMaterialCollection
{
    public Material BodyMaterial;
    public Material ClothMaterial;
}

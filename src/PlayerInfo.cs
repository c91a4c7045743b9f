using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// A registered player: its index and the devices it was paired with.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
    public int PlayerIndex;
    [SerializeField] private InputDevice[] devices;

    public void SetDevices(InputDevice[] devices)
    {
        this.devices = devices;
    }

    public InputDevice[] GetDevices()
    {
        return devices;
    }
}

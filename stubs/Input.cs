// Stand-in for Unity's Input System: devices, PlayerInput (pairing, player index, action
// messages "On" + action name), PlayerInputManager (joining) and Keyboard.current.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
        public string name;
        public InputDevice(string name) { this.name = name; }
    }

    public class InputValue
    {
        readonly object value;
        internal InputValue(object value) { this.value = value; }
        public bool isPressed => value is float f && f >= 0.5f;
        public T Get<T>() where T : struct => (T)value;
    }

    public class PlayerInput : MonoBehaviour
    {
        internal static readonly List<PlayerInput> all = new List<PlayerInput>();
        static int nextIndex = -1;
        static InputDevice[] nextDevices;
        int index = -1;
        InputDevice[] paired = new InputDevice[0];

        public int playerIndex => index;
        public ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(paired);

        public static PlayerInput Instantiate(GameObject prefab, int playerIndex = -1, string controlScheme = null, int splitScreenIndex = -1, params InputDevice[] pairWithDevices)
        {
            nextIndex = playerIndex;
            nextDevices = pairWithDevices;
            try
            {
                return Object.Instantiate(prefab).GetComponent<PlayerInput>();
            }
            finally
            {
                nextDevices = null;
            }
        }

        private void Awake()
        {
            if (nextDevices == null)
                return;
            index = nextIndex;
            paired = nextDevices;
        }

        private void OnEnable()
        {
            // The lowest free index, as Unity gives it.
            if (index < 0)
                index = Enumerable.Range(0, 64).First(i => all.All(p => p.index != i));
            all.Add(this);
        }

        private void OnDisable()
        {
            all.Remove(this);
            if (PlayerInputManager.instance != null)
                PlayerInputManager.instance.Left(this);
        }

        /// <summary> Reaches every PlayerInput paired with the device, or paired with none. </summary>
        internal static void Route(InputDevice device, string action, object value)
        {
            foreach (var p in all.ToArray().Where(p => p.paired.Length == 0 || p.paired.Contains(device)))
                p.SendMessage("On" + action, new InputValue(value), SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary> Sends OnPlayerJoined and OnPlayerLeft to its GameObject. </summary>
    public class PlayerInputManager : MonoBehaviour
    {
        public static PlayerInputManager instance { get; private set; }
        public GameObject playerPrefab;
        readonly List<PlayerInput> players = new List<PlayerInput>();

        private void OnEnable() => instance = this;

        private void OnDisable()
        {
            if (instance == this)
                instance = null;
        }

        public PlayerInput JoinPlayer(int playerIndex = -1, int splitScreenIndex = -1, string controlScheme = null, InputDevice pairWithDevice = null)
        {
            var player = PlayerInput.Instantiate(playerPrefab, playerIndex, controlScheme, splitScreenIndex, pairWithDevice == null ? new InputDevice[0] : new[] { pairWithDevice });
            players.Add(player);
            SendMessage("OnPlayerJoined", player, SendMessageOptions.DontRequireReceiver);
            return player;
        }

        internal void Left(PlayerInput player)
        {
            if (players.Remove(player))
                SendMessage("OnPlayerLeft", player, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class KeyControl
    {
        internal int pressFrame = -1;
        public bool wasPressedThisFrame => pressFrame == Host.frameCount;
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// Keyboard.current is never null here, unlike Unity, where it is null when no keyboard is
        /// present. Only the F5 and F10 keys exist.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();
        public readonly KeyControl f5Key = new KeyControl(), f10Key = new KeyControl();
        Keyboard() : base("Keyboard") { }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<T>
    {
        readonly T[] items;
        public ReadOnlyArray(T[] items) { this.items = items; }
        public T this[int index] => items[index];
        public T[] ToArray() => (T[])items.Clone();
    }
}

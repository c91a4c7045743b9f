// Stand-in for UnityEngine.UI (Image, Selectable), TextMeshPro (TMP_Text) and
// NativeSerializableDictionary: plain data that the host can read, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class Selectable : Behaviour
    {
        internal static Selectable current;
        public void Select() => current = this;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}

namespace NativeSerializableDictionary
{
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary> Gives default for a missing key. </summary>
        public TValue GetValue(TKey key) => TryGetValue(key, out var value) ? value : default;
    }
}

// Stand-in for Unity's Transform and RectTransform: a parent hierarchy of local position,
// rotation and scale, with the world values derived from it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTf; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This stub multiplies scales axis by axis; Unity also accounts for rotation, so results
        /// can differ for a rotated child under a non-uniformly scaled parent.
        /// </summary>
        public Vector3 lossyScale => parentTf == null ? localScale : Vector3.Scale(parentTf.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Quaternion rotation
        {
            get => parentTf == null ? localRotation : parentTf.rotation * localRotation;
            set => localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value;
        }

        public Vector3 position
        {
            get => parentTf == null ? localPosition : parentTf.position + parentTf.rotation * Vector3.Scale(parentTf.lossyScale, localPosition);
            set
            {
                if (parentTf == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 local = Quaternion.Inverse(parentTf.rotation) * (value - parentTf.position);
                Vector3 scale = parentTf.lossyScale;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        /// <summary> Keeps the world position, rotation and scale, as Unity does. </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            string scene = go.root.scene;
            parentTf?.children.Remove(this);
            parentTf = newParent;
            newParent?.children.Add(this);
            if (newParent == null)
                go.scene = scene;
            position = pos;
            rotation = rot;
            Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
            if (ps.x != 0 && ps.y != 0 && ps.z != 0)
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation)
        {
            this.localPosition = localPosition;
            this.localRotation = localRotation;
        }

        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction != Vector3.zero)
                rotation = Quaternion.LookRotation(direction);
        }

        /// <summary>
        /// This stub does nothing for a root, while Unity reorders root objects within their scene.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parentTf == null)
                return;
            parentTf.children.Remove(this);
            parentTf.children.Add(this);
        }
    }

    /// <summary> The anchored position is the local x and y, with the anchors at the centre. </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}

// Stand-in for UnityEngine.Transform and RectTransform: an ordered child hierarchy, Find by path
// (inactive children included), sibling order, and positions as plain sums of local positions (no
// rotation or scale applied to children). Every GameObject of the stand-in carries a RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [SerializeField] internal Vector3 m_LocalEuler;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>Finds a descendant by a path of child names "a/b/c"; inactive children count.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part && !child.destroyed)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        internal Transform Root()
        {
            Transform t = this;
            while ((object)t.parentTransform != null)
            {
                t = t.parentTransform;
            }
            return t;
        }

        public int GetSiblingIndex() { return (object)parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if ((object)parentTransform == null)
            {
                return;
            }
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform))
            {
                return;
            }
            Vector3 world = position;
            Vector3 worldEuler = WorldEuler();
            bool was = go.activeInHierarchy;
            if ((object)parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if ((object)p != null)
            {
                p.children.Add(this);
            }
            // Only position and Euler angles are carried over; unlike Unity, the local scale is
            // not changed to keep the world scale.
            if (worldPositionStays)
            {
                position = world;
                m_LocalEuler = worldEuler - ((object)p == null ? Vector3.zero : p.WorldEuler());
            }
            if (was != go.activeInHierarchy)
            {
                UnityHost.ActiveChanged(go, was);
            }
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Vector3 position
        {
            get { return (object)parentTransform == null ? m_LocalPosition : parentTransform.position + m_LocalPosition; }
            set { m_LocalPosition = (object)parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        /// <summary>
        /// Rotations combine by adding Euler angles, whereas Unity multiplies quaternions, so
        /// results can differ from Unity's once rotations about different axes are chained.
        /// </summary>
        internal Vector3 WorldEuler() { return (object)parentTransform == null ? m_LocalEuler : parentTransform.WorldEuler() + m_LocalEuler; }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(WorldEuler()); }
            set { m_LocalEuler = value.euler - ((object)parentTransform == null ? Vector3.zero : parentTransform.WorldEuler()); }
        }

        public void Rotate(Vector3 eulers) { m_LocalEuler = m_LocalEuler + eulers; }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        /// <summary>
        /// Centred on the pivot and sized by sizeDelta alone; in Unity the pivot sets the offset
        /// and stretched anchors add the parent's size.
        /// </summary>
        public Rect rect { get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); } }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, around the world position.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 p = position;
            float w = m_SizeDelta.x / 2f, h = m_SizeDelta.y / 2f;
            fourCornersArray[0] = new Vector3(p.x - w, p.y - h, p.z);
            fourCornersArray[1] = new Vector3(p.x - w, p.y + h, p.z);
            fourCornersArray[2] = new Vector3(p.x + w, p.y + h, p.z);
            fourCornersArray[3] = new Vector3(p.x + w, p.y - h, p.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen and world share one plane in the stand-in: the point is the screen point.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}

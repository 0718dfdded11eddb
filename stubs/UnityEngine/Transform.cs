// Stands in for UnityEngine's Transform, RectTransform and DrivenRectTransformTracker.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;

        internal virtual Vector3 LocalPos { get { return localPos; } set { localPos = value; } }

        public Vector3 localPosition { get { return LocalPos; } set { LocalPos = value; } }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get { return parentTf; } set { SetParent(value); } }
        public Transform root { get { return parentTf == null ? this : parentTf.root; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { return parentTf == null ? localPosition : parentTf.TransformPoint(localPosition); }
            set { localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTf == null ? localRotation : parentTf.rotation * localRotation; }
            set { localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        internal Vector3 lossyScale
        {
            get { return parentTf == null ? localScale : Vector3.Scale(parentTf.lossyScale, localScale); }
        }

        internal virtual void CopyFrom(Transform source)
        {
            localPos = source.localPos;
            localRotation = source.localRotation;
            localScale = source.localScale;
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the List's ArgumentOutOfRangeException here, unlike
            // Unity, which throws a UnityException ("Transform child out of bounds").
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
                yield return children[i];
        }

        public void SetAsLastSibling()
        {
            // A transform without a parent is left where it is in this stub, unlike Unity, which
            // moves a root object to the end of its scene's root objects.
            if (parentTf == null)
                return;
            parentTf.children.Remove(this);
            parentTf.children.Add(this);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Host.Reparent(this, p, worldPositionStays);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTf == null ? v : parentTf.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var d = Quaternion.Inverse(localRotation) * ((parentTf == null ? p : parentTf.InverseTransformPoint(p)) - localPosition);
            return new Vector3(Div(d.x, localScale.x), Div(d.y, localScale.y), Div(d.z, localScale.z));
        }

        internal static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }

        Vector2 min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);
        Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
        Vector2 anchored;

        public Vector2 anchorMin { get { return min; } set { Set(ref min, value); } }
        public Vector2 anchorMax { get { return max; } set { Set(ref max, value); } }
        public Vector2 sizeDelta { get { return size; } set { Set(ref size, value); } }
        public Vector2 pivot { get { return pivotPoint; } set { Set(ref pivotPoint, value); } }
        public Vector2 anchoredPosition { get { return anchored; } set { anchored = value; } }

        public Rect rect
        {
            get
            {
                var p = ParentRect().size;
                float w = p.x * (max.x - min.x) + size.x, h = p.y * (max.y - min.y) + size.y;
                return new Rect(-pivotPoint.x * w, -pivotPoint.y * h, w, h);
            }
        }

        // The parent's rect, or an empty one at the origin when the parent has none.
        Rect ParentRect()
        {
            return parentTf is RectTransform r ? r.rect : new Rect(0f, 0f, 0f, 0f);
        }

        // The point between the anchors, placed by the pivot, in the parent's space.
        Vector2 AnchorReference()
        {
            var r = ParentRect();
            return new Vector2(r.x + r.width * (min.x + (max.x - min.x) * pivotPoint.x),
                r.y + r.height * (min.y + (max.y - min.y) * pivotPoint.y));
        }

        internal override Vector3 LocalPos
        {
            get { var a = AnchorReference(); return new Vector3(a.x + anchored.x, a.y + anchored.y, localPos.z); }
            set { var a = AnchorReference(); anchored = new Vector2(value.x - a.x, value.y - a.y); localPos.z = value.z; }
        }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            if (source is RectTransform r)
            {
                min = r.min;
                max = r.max;
                size = r.size;
                pivotPoint = r.pivotPoint;
                anchored = r.anchored;
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom, end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            float pv = vertical ? pivotPoint.y : pivotPoint.x;
            float position = end ? -inset - size * (1f - pv) : inset + size * pv;
            if (vertical)
            {
                anchorMin = new Vector2(min.x, anchor);
                anchorMax = new Vector2(max.x, anchor);
                sizeDelta = new Vector2(this.size.x, size);
                anchoredPosition = new Vector2(anchored.x, position);
            }
            else
            {
                anchorMin = new Vector2(anchor, min.y);
                anchorMax = new Vector2(anchor, max.y);
                sizeDelta = new Vector2(size, this.size.y);
                anchoredPosition = new Vector2(position, anchored.y);
            }
        }

        void Set(ref Vector2 field, Vector2 value)
        {
            if (field.x == value.x && field.y == value.y)
                return;
            field = value;
            Host.DimensionsChanged(this);
        }
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        AnchoredPositionX = 2,
        AnchoredPositionY = 4,
        AnchorMin = 768,
        AnchorMax = 3072,
        SizeDeltaX = 4096,
        SizeDeltaY = 8192,
        Pivot = 49152
    }

    // Marks properties as driven by a layout in the editor; nothing to do at run time.
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
        }

        public void Clear()
        {
        }
    }
}

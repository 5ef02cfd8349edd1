// Stand-in for UnityEngine.RectTransformUtility (Unity UI geometry helpers): screen point to rect-local and world
// point conversions by plain math (a ray from the camera, or straight along +z when the camera is null, meets
// the rect's plane), and rectangle containment.

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            if (distance <= 0f) return false;
            worldPoint = ray.GetPoint(distance);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local)) return false;
            return rect.rect.Contains(local);
        }

        /// <summary>
        /// This returns the point unchanged, as PixelAdjustRect below returns the rect unchanged.
        /// Unity snaps both to whole screen pixels when the canvas renders pixel-perfect.
        /// </summary>
        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }

        public static Bounds CalculateRelativeRectTransformBounds(Transform trans) { return CalculateRelativeRectTransformBounds(trans, trans); }
        // Bounds of every RectTransform under child, in root's local space.
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            RectTransform[] rects = child.GetComponentsInChildren<RectTransform>(false);
            if (rects.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            var corners = new Vector3[4];
            foreach (RectTransform r in rects)
            {
                r.GetWorldCorners(corners);
                for (int i = 0; i < 4; i++)
                {
                    Vector3 p = root.InverseTransformPoint(corners[i]);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
            }
            var b = new Bounds(min, Vector3.zero);
            b.Encapsulate(max);
            return b;
        }

        public static void FlipLayoutOnAxis(RectTransform rect, int axis, bool keepPositioning, bool recursive)
        {
            if (rect == null) return;
            if (recursive)
                for (int i = 0; i < rect.childCount; i++)
                    FlipLayoutOnAxis(rect.GetChild(i) as RectTransform, axis, false, true);
            Vector2 pivot = rect.pivot; pivot[axis] = 1f - pivot[axis]; rect.pivot = pivot;
            if (keepPositioning) return;
            Vector2 pos = rect.anchoredPosition; pos[axis] = -pos[axis]; rect.anchoredPosition = pos;
            Vector2 amin = rect.anchorMin, amax = rect.anchorMax;
            float t = amin[axis]; amin[axis] = 1f - amax[axis]; amax[axis] = 1f - t;
            rect.anchorMin = amin; rect.anchorMax = amax;
        }

        public static void FlipLayoutAxes(RectTransform rect, bool keepPositioning, bool recursive)
        {
            if (rect == null) return;
            if (recursive)
                for (int i = 0; i < rect.childCount; i++)
                    FlipLayoutAxes(rect.GetChild(i) as RectTransform, false, true);
            rect.pivot = Swap(rect.pivot);
            rect.sizeDelta = Swap(rect.sizeDelta);
            if (keepPositioning) return;
            rect.anchoredPosition = Swap(rect.anchoredPosition);
            rect.anchorMin = Swap(rect.anchorMin);
            rect.anchorMax = Swap(rect.anchorMax);
        }
        static Vector2 Swap(Vector2 v) { return new Vector2(v.y, v.x); }
    }
}

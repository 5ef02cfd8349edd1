// Stand-in for UnityEngine.Camera (Unity engine rendering): holds its settings and does Unity's projection math
// (perspective and orthographic, viewport rect, screen of UnityEngine.Screen) between world, viewport and screen
// points and rays; nothing is rendered. Camera.main is the first enabled camera tagged "MainCamera", as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        bool m_Orthographic;
        float m_OrthographicSize = 5f;
        float m_FieldOfView = 60f;
        float m_NearClipPlane = 0.3f;
        float m_FarClipPlane = 1000f;
        float m_Aspect = -1f;
        Color m_BackgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
        CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        int m_CullingMask = -1;
        int m_EventMask = -1;
        float m_Depth;
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        bool m_UseOcclusionCulling = true;
        bool m_AllowHDR = true;
        bool m_AllowMSAA = true;
        DepthTextureMode m_DepthTextureMode;
        float[] m_LayerCullDistances = new float[32];
        bool m_LayerCullSpherical;
        int m_TargetDisplay;

        // Unity's "current" camera is only set while a camera renders; nothing renders here.
        public static Camera current { get { return null; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled) return c;
                return null;
            }
        }

        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }
        public static int GetAllCameras(Camera[] cameras)
        {
            Camera[] all = allCameras;
            int n = System.Math.Min(all.Length, cameras.Length);
            System.Array.Copy(all, cameras, n);
            return n;
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = Mathf.Clamp(value, 1e-5f, 179f); } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public int eventMask { get { return m_EventMask; } set { m_EventMask = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public bool useOcclusionCulling { get { return m_UseOcclusionCulling; } set { m_UseOcclusionCulling = value; } }
        public bool allowHDR { get { return m_AllowHDR; } set { m_AllowHDR = value; } }
        public bool allowMSAA { get { return m_AllowMSAA; } set { m_AllowMSAA = value; } }
        public DepthTextureMode depthTextureMode { get { return m_DepthTextureMode; } set { m_DepthTextureMode = value; } }
        public float[] layerCullDistances
        {
            get { return (float[])m_LayerCullDistances.Clone(); }
            set { if (value != null && value.Length == 32) m_LayerCullDistances = (float[])value.Clone(); else Debug.LogError("Array needs to contain exactly 32 floats for layerCullDistances."); }
        }
        public bool layerCullSpherical { get { return m_LayerCullSpherical; } set { m_LayerCullSpherical = value; } }
        public int targetDisplay { get { return m_TargetDisplay; } set { m_TargetDisplay = value; } }
        /// <summary>
        /// Fixed zero in this stub; Unity's camera velocity follows how the camera moved between
        /// frames.
        /// </summary>
        public Vector3 velocity { get { return Vector3.zero; } }

        // Width over height: the pixel rect's until set, then the set value until ResetAspect.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { m_Aspect = value; }
        }
        public void ResetAspect() { m_Aspect = -1f; }

        // The part of the screen the camera draws to, in 0..1 of the screen.
        public Rect rect
        {
            get { return m_Rect; }
            set
            {
                float xMin = Mathf.Clamp01(value.xMin), yMin = Mathf.Clamp01(value.yMin);
                float xMax = Mathf.Clamp01(value.xMax), yMax = Mathf.Clamp01(value.yMax);
                m_Rect = Rect.MinMaxRect(xMin, yMin, Mathf.Max(xMin, xMax), Mathf.Max(yMin, yMax));
            }
        }
        public Rect pixelRect
        {
            get
            {
                float w = Screen.width, h = Screen.height;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
            set
            {
                float w = Screen.width, h = Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public int scaledPixelWidth { get { return pixelWidth; } }
        public int scaledPixelHeight { get { return pixelHeight; } }

        /// <summary>
        /// The body is empty in this stub, unlike Unity, where Render draws the camera's view at
        /// once.
        /// </summary>
        public void Render() { }

        public void CopyFrom(Camera other)
        {
            if (other == null) return;
            m_Orthographic = other.m_Orthographic; m_OrthographicSize = other.m_OrthographicSize;
            m_FieldOfView = other.m_FieldOfView; m_NearClipPlane = other.m_NearClipPlane; m_FarClipPlane = other.m_FarClipPlane;
            m_Aspect = other.m_Aspect; m_BackgroundColor = other.m_BackgroundColor; m_ClearFlags = other.m_ClearFlags;
            m_CullingMask = other.m_CullingMask; m_EventMask = other.m_EventMask; m_Depth = other.m_Depth; m_Rect = other.m_Rect;
            m_UseOcclusionCulling = other.m_UseOcclusionCulling; m_AllowHDR = other.m_AllowHDR; m_AllowMSAA = other.m_AllowMSAA;
            m_DepthTextureMode = other.m_DepthTextureMode; m_LayerCullDistances = (float[])other.m_LayerCullDistances.Clone();
            m_LayerCullSpherical = other.m_LayerCullSpherical; m_TargetDisplay = other.m_TargetDisplay;
            // Position and rotation are copied, but not the layer of the other camera's
            // GameObject, which Unity's CopyFrom also sets on this camera.
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        // ---- projection: camera space has x right, y up and z the distance along the view direction ----

        Vector3 ToCameraSpace(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 FromCameraSpace(Vector3 local) { return transform.position + transform.rotation * local; }

        // Half the height of the view at a distance along the view direction.
        float HalfHeightAt(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : distance * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = ToCameraSpace(position);
            float hh = HalfHeightAt(v.z), hw = hh * aspect;
            return new Vector3(0.5f + v.x / (2f * hw), 0.5f + v.y / (2f * hh), v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z), hw = hh * aspect;
            return FromCameraSpace(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        // A ray from the near plane through the point: along the view direction for an orthographic camera, away
        // from the camera's position for a perspective one.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            Vector3 direction = m_Orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // Whether any part of a world box lies inside the view volume.
        internal bool CanSee(Bounds b)
        {
            Vector3 c = b.center, e = b.extents;
            var pts = new Vector3[8];
            for (int i = 0; i < 8; i++)
                pts[i] = ToCameraSpace(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
            float tanH = Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad), asp = aspect;
            // Each test: every corner is outside the same plane of the view volume.
            if (pts.All(p => p.z < m_NearClipPlane) || pts.All(p => p.z > m_FarClipPlane)) return false;
            if (m_Orthographic)
            {
                float hh = m_OrthographicSize, hw = hh * asp;
                if (pts.All(p => p.x < -hw) || pts.All(p => p.x > hw) || pts.All(p => p.y < -hh) || pts.All(p => p.y > hh)) return false;
            }
            else
            {
                if (pts.All(p => p.x < -p.z * tanH * asp) || pts.All(p => p.x > p.z * tanH * asp)) return false;
                if (pts.All(p => p.y < -p.z * tanH) || pts.All(p => p.y > p.z * tanH)) return false;
            }
            return true;
        }

        internal static bool AnyCameraSees(Bounds b, int layer)
        {
            foreach (Camera cam in allCameras)
                if ((cam.m_CullingMask & (1 << layer)) != 0 && cam.CanSee(b)) return true;
            return false;
        }
    }
}

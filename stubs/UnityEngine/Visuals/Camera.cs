// Stand-in for Unity's engine API (UnityEngine): Camera, with a simple orthographic screen/world mapping.
using System;

namespace UnityEngine
{

    public class Camera : Behaviour
    {
        /// <summary>
        /// Starts orthographic here, while a new Unity camera starts in perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>
        /// When no enabled camera is tagged MainCamera, this returns the first enabled one found,
        /// unlike Unity, which returns null.
        /// </summary>
        public static Camera main {
            get {
                Camera any = null;
                foreach (var c in FindObjectsOfType<Camera>()) {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    any ??= c;
                }
                return any;
            }
        }
        public static Camera current => main;

        public int pixelWidth => Math.Max(1, (int)(Screen.width * rect.width));
        public int pixelHeight => Math.Max(1, (int)(Screen.height * rect.height));
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);

        Vector3 Pos => transform != null ? transform.position : Vector3.zero;
        Quaternion Rot => transform != null ? transform.rotation : Quaternion.identity;
        // World units per screen pixel at distance z (orthographic: constant; perspective: from the field of view).
        float UnitsPerPixel(float z) => (orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z) * 2f / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect pr = pixelRect;
            float k = UnitsPerPixel(p.z);
            var local = new Vector3((p.x - pr.x - pr.width * 0.5f) * k, (p.y - pr.y - pr.height * 0.5f) * k, p.z);
            return Pos + Rot * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Rect pr = pixelRect;
            Vector3 local = Quaternion.Inverse(Rot) * (w - Pos);
            float k = UnitsPerPixel(local.z);
            if (k == 0f) k = 1e-6f;
            return new Vector3(local.x / k + pr.x + pr.width * 0.5f, local.y / k + pr.y + pr.height * 0.5f, local.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect pr = pixelRect; return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { Rect pr = pixelRect; return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(ViewportToScreenPoint(v));
        public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
    }
}

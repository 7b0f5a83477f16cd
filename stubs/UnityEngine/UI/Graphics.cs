// Stand-in for Unity's engine API (UnityEngine.UI and UnityEngine's Canvas types): graphics, canvases and layout holders.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine {
    /// <summary>
    /// Canvas settings, UI graphics, mesh effects, masks and layout groups that only store their
    /// values, with a graphic's color and material read back through its properties and its
    /// CanvasRenderer; none of them draws or lays out anything.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public class Canvas : Behaviour {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
    }

    public class CanvasGroup : Behaviour {
        private float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class CanvasRenderer : Component {
        private Color m_Color = Color.white;
        public void SetColor(Color color) => m_Color = color;
        public Color GetColor() => m_Color;
        /// <summary>
        /// Empty in this stub, while Unity's Clear removes the renderer's cached vertices.
        /// </summary>
        public void Clear() { }
    }

    public static class RectTransformUtility {
        // Screen and world coincide for an overlay canvas; with a camera the point is taken at the rect's depth through the camera.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            Vector3 world = new Vector3(screenPoint.x, screenPoint.y, 0f);
            if (cam != null) {
                float depth = cam.WorldToScreenPoint(rect.position).z;
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            // Always true in this stub, while Unity returns false when the screen ray misses the
            // plane of the rect.
            return true;
        }
    }
}

namespace UnityEngine.UI {

    // Drawing is not rebuilt: a Graphic keeps its color, material and flags; cross-fades land on their end value at once.
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;
        private CanvasRenderer m_CanvasRenderer;
        private static Material s_DefaultUI;
        // Unity's shared "UI/Default" material: a material read through .material is never null.
        public static Material defaultGraphicMaterial => s_DefaultUI ??= new Material(Shader.Find("UI/Default"));
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set => m_Material = value; }
        public virtual Material materialForRendering => material;
        public virtual Texture mainTexture => null;
        /// <summary>
        /// Fixed at -1 here, a value Unity gives only for a graphic that its canvas does not draw.
        /// </summary>
        public int depth => -1;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer {
            get {
                if (m_CanvasRenderer == null) m_CanvasRenderer = GetComponent<CanvasRenderer>();
                if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                return m_CanvasRenderer;
            }
        }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Ignores the point and the camera: unlike Unity, it consults no raycast filters on this
        /// object or its parents.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled;
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) {
            if (!useRGB && !useAlpha) return;
            Color c = canvasRenderer.GetColor();
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            canvasRenderer.SetColor(c);
        }
    }

    public abstract class MaskableGraphic : Graphic {
        [Serializable] public class CullStateChangedEvent : UnityEvent<bool> { }
    }

    public class Image : MaskableGraphic {
        public enum Type { Simple, Sliced, Tiled, Filled }
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        private Sprite m_OverrideSprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set => m_OverrideSprite = value; }
        public Type type { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;
    }

    public class RawImage : MaskableGraphic {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public override Texture mainTexture => m_Texture;
    }

    public class Text : MaskableGraphic {
        [SerializeField] protected string m_Text = string.Empty;
        public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
    }

    public abstract class BaseMeshEffect : UIBehaviour {
        public Graphic graphic => GetComponent<Graphic>();
    }
    public class Shadow : BaseMeshEffect {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }
    public class Outline : Shadow { }
    public class PositionAsUV1 : BaseMeshEffect { }

    public class Mask : UIBehaviour {
        public RectTransform rectTransform => transform as RectTransform;
        public Graphic graphic => GetComponent<Graphic>();
    }
    public class RectMask2D : UIBehaviour {
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class LayoutGroup : UIBehaviour {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get; set; }
        /// <summary>
        /// Empty here, so children are never placed or sized, unlike Unity's layout groups.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
        public float spacing { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public Corner startCorner { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }
    public class LayoutElement : UIBehaviour {
        public float preferredWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }
    public class ContentSizeFitter : UIBehaviour {
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public class AspectRatioFitter : UIBehaviour {
    }

    public class GraphicRaycaster : BaseRaycaster {
        public override Camera eventCamera {
            get { var c = GetComponent<Canvas>(); return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera; }
        }
        /// <summary>
        /// Appends nothing, so unlike Unity no pointer event reaches a graphic through this
        /// raycaster.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
    public class CanvasScaler : UIBehaviour {
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}

// Stand-in for Unity's UI package (UnityEngine.UI graphics, masks, effects, raycaster, scaler), written for this project: components hold their state; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }

        public virtual Texture mainTexture => null;

        public RectTransform rectTransform => transform as RectTransform;

        public Canvas canvas => GetComponentInParent<Canvas>();

        /// <summary>Nothing is drawn, so a fade lands on its end colour at once.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB = true)
        {
            // duration and ignoreTimeScale are ignored, and the color property itself is written.
            // Unity tweens the CanvasRenderer's colour over the duration and leaves color
            // unchanged.
            Color c = color;
            if (useRGB)
            {
                c = new Color(targetColor.r, targetColor.g, targetColor.b, c.a);
            }
            if (useAlpha)
            {
                c.a = targetColor.a;
            }
            color = c;
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // As with CrossFadeColor, Unity tweens the renderer's alpha here rather than setting
            // color.
            Color c = color;
            c.a = alpha;
            color = c;
        }

        public virtual void SetNativeSize()
        {
        }

        /// <summary>True when the screen point falls inside this graphic's rectangle.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            RectTransform rt = rectTransform;
            if (rt == null || !isActiveAndEnabled)
            {
                return false;
            }
            // eventCamera is ignored and the screen point is used as a world position. Unity maps
            // the point through the event camera when one is given.
            Vector3 local = rt.InverseTransformPoint(new Vector3(sp.x, sp.y, rt.position.z));
            return rt.rect.Contains(new Vector2(local.x, local.y));
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize { get; set; } = 14;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;

        /// <summary>No font is loaded: a character is taken as half the font size wide.</summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * fontSize * 0.5f;
            }
        }

        public virtual float preferredHeight => m_Text.Split('\n').Length * fontSize * lineSpacing;
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        [SerializeField] private float m_FillAmount = 1f;
        [NonSerialized] private Sprite _overrideSprite;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : sprite; }
            set { _overrideSprite = value; }
        }

        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public bool fillCenter { get; set; } = true;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;

        /// <summary>Sizes the rectangle to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s != null && rectTransform != null)
            {
                // Unity divides the sprite size by the pixels-per-unit ratio and sets anchorMax to
                // anchorMin first; this stub does neither.
                rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override Texture mainTexture => texture;

        /// <summary>Sizes the rectangle to the shown part of the texture.</summary>
        public override void SetNativeSize()
        {
            if (texture != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;

        public Graphic graphic => GetComponent<Graphic>();

        public virtual bool MaskEnabled() => IsActive() && graphic != null;
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        public Rect canvasRect => transform is RectTransform rt ? rt.rect : default(Rect);
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;
    }

    public class Outline : Shadow
    {
    }

    /// <summary>
    /// Hit-tests the canvas's graphics that take raycasts against the pointer, the last drawn
    /// (topmost) first; a CanvasGroup that does not block raycasts hides its children from it.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics { get; set; } = true;

        public override Camera eventCamera
        {
            get
            {
                Canvas c = GetComponent<Canvas>();
                return c != null ? c.worldCamera : null;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic g = graphics[i];
                if (g.raycastTarget && g.Raycast(eventData.position, eventCamera) && BlocksRaycasts(g.transform))
                {
                    // depth here is the graphic's index in GetComponentsInChildren order, and
                    // ignoreReversedGraphics is never read. Unity takes depth from the draw order
                    // and skips back-facing graphics when that flag is set.
                    resultAppendList.Add(new RaycastResult
                    {
                        gameObject = g.gameObject,
                        module = this,
                        depth = i,
                        index = resultAppendList.Count,
                        screenPosition = eventData.position
                    });
                }
            }
        }

        private static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            Expand,
            Shrink
        }

        /// <summary>
        /// These settings are only stored in this stub, while Unity's scaler uses them to set the
        /// canvas scale factor.
        /// </summary>
        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent
        }

        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
    }
}

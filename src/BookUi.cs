/*
 * Builds uGUI elements from code. Static helpers create child RectTransforms placed from the
 * parent's top-left corner, then add Images, icons, tinted Buttons and TextMeshPro labels that
 * copy font settings from an existing text; another helper loads an embedded PNG into a texture.
 * BookScroll combines these helpers into a vertical scroll view: a masked viewport with a
 * transparent hit image, a top-anchored Content rect whose height callers set with SetHeight after
 * filling it, and an optional scrollbar on the right edge. EnableInput switches pointer
 * interaction on or off.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace CraftingBook
{
    internal static class BookUi
    {
        public static RectTransform Rect(string name, Transform parent)
        {
            var gameObj = new GameObject(name, typeof(RectTransform));
            var rect = gameObj.GetComponent<RectTransform>();
            // Passing false keeps the new rect's local values relative to the parent instead of
            // preserving its world position.
            rect.SetParent(parent, false);
            return rect;
        }

        public static RectTransform Place(string name, Transform parent, float x, float y, float width, float height)
        {
            var rect = Rect(name, parent);
            // With anchors and pivot at the top-left, y counts downward from the parent's top
            // edge, so y = 10 gives anchoredPosition (x, -10).
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0, 1);
            rect.anchoredPosition = new Vector2(x, -y);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        public static void Fill(RectTransform rect, float left = 0, float top = 0, float right = 0, float bottom = 0)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = new Vector2(left, bottom);
            // Right and top are negated so positive insets shrink inward; left 6 and right 18 give
            // offsetMin.x 6 and offsetMax.x -18.
            rect.offsetMax = new Vector2(-right, -top);
        }

        public static Image Image(RectTransform rect, Color color, Image template = null, bool raycast = false)
        {
            var image = rect.gameObject.AddComponent<Image>();
            image.color = color;
            image.raycastTarget = raycast;
            // A null or destroyed template tests false here, so only color and raycast are set.
            if (template)
            {
                image.sprite = template.sprite;
                image.type = template.type;
                image.pixelsPerUnitMultiplier = template.pixelsPerUnitMultiplier;
            }

            return image;
        }

        public static void Icon(RectTransform rect, Sprite sprite)
        {
            // With no sprite, no Image is added and the rect stays empty.
            if (!sprite)
            {
                return;
            }

            var image = Image(rect, Color.white);
            image.sprite = sprite;
            image.preserveAspect = true;
        }

        public static Button Button(RectTransform rect, Image target, Action click)
        {
            var button = rect.gameObject.AddComponent<Button>();
            // Image() defaults raycastTarget to false, and the button would get no clicks without
            // turning it on.
            target.raycastTarget = true;
            button.targetGraphic = target;
            // Turning off navigation stops keyboard or gamepad input from moving selection onto
            // this button.
            button.navigation = new Navigation { mode = Navigation.Mode.None };
            button.colors = new ColorBlock
            {
                normalColor = Color.white,
                highlightedColor = new Color(1.0f, 0.84f, 0.57f),
                pressedColor = new Color(0.86f, 0.67f, 0.42f),
                selectedColor = Color.white,
                disabledColor = new Color(0.68f, 0.66f, 0.64f),
                colorMultiplier = 1,
                fadeDuration = 0.08f
            };
            button.onClick.AddListener(() => click());
            return button;
        }

        public static TextMeshProUGUI Label(RectTransform rect, TMP_Text template, string text, float size,
            TextAlignmentOptions alignment = TextAlignmentOptions.Left, bool wrap = false)
        {
            var label = rect.gameObject.AddComponent<TextMeshProUGUI>();
            label.font = template.font;
            label.fontSharedMaterial = template.fontSharedMaterial;
            label.fontStyle = template.fontStyle;
            label.color = template.color;
            label.fontSize = size;
            label.alignment = alignment;
            label.textWrappingMode = wrap ? TextWrappingModes.Normal : TextWrappingModes.NoWrap;
            // Text that does not fit ends in an ellipsis. Raycasts are off so labels do not block
            // clicks on buttons beneath them.
            label.overflowMode = TextOverflowModes.Ellipsis;
            label.raycastTarget = false;
            label.text = text;
            return label;
        }

        public static void Clear(RectTransform parent)
        {
            foreach (Transform child in parent)
            {
                // Destroy only takes effect at the end of the frame, so the child is hidden first
                // to vanish at once.
                child.gameObject.SetActive(false);
                Object.Destroy(child.gameObject);
            }
        }

        public static Texture2D LoadBookTexture()
        {
            var assembly = typeof(BookUi).Assembly;
            using (var stream = assembly.GetManifestResourceStream("CraftingBook.assets.book.png"))
            {
                var data = new byte[stream.Length];
                using (var reader = new BinaryReader(stream))
                {
                    data = reader.ReadBytes(data.Length);
                }

                // LoadImage replaces the 2x2 placeholder size with the decoded image's dimensions;
                // the true argument marks the texture non-readable afterwards.
                var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                typeof(ImageConversion)
                    .GetMethod("LoadImage", new[] { typeof(Texture2D), typeof(byte[]), typeof(bool) })
                    .Invoke(null, new object[] { texture, data, true });

                return texture;
            }
        }
    }

    internal sealed class BookScroll
    {
        private readonly ScrollRect scroll;
        private readonly Image hitArea;
        private readonly Scrollbar scrollbar;

        public RectTransform Root { get; }
        public RectTransform Content { get; }
        public float Width { get; }

        public BookScroll(RectTransform root, float width, bool showScrollbar, float scrollSensitivity)
        {
            Root = root;
            // This is the usable content width, matching the viewport insets: 6 + 18 with a
            // scrollbar or 6 + 6 without, so a width of 300 gives 276.
            Width = width - (showScrollbar ? 24 : 12);
            var viewport = BookUi.Rect("Viewport", root);
            BookUi.Fill(viewport, 6, 6, showScrollbar ? 18 : 6, 6);
            viewport.gameObject.AddComponent<RectMask2D>();
            // This clear image lets the ScrollRect receive drag and wheel events over empty space;
            // EnableInput toggles its raycastTarget.
            hitArea = BookUi.Image(viewport, Color.clear, raycast: true);
            Content = BookUi.Rect("Content", viewport);
            // Content is anchored to the top, stretches to the viewport width, and has height 0
            // until SetHeight is called.
            Content.anchorMin = new Vector2(0, 1);
            Content.anchorMax = new Vector2(1, 1);
            Content.pivot = new Vector2(0, 1);
            Content.anchoredPosition = Vector2.zero;
            Content.sizeDelta = Vector2.zero;
            scroll = root.gameObject.AddComponent<ScrollRect>();
            scroll.content = Content;
            scroll.viewport = viewport;
            scroll.horizontal = false;
            // Clamped movement keeps the content from being dragged past its edges.
            scroll.movementType = ScrollRect.MovementType.Clamped;
            scroll.scrollSensitivity = scrollSensitivity;

            if (showScrollbar)
            {
                var sb = BookUi.Rect("Scrollbar", root);
                sb.anchorMin = new Vector2(1, 0);
                sb.anchorMax = Vector2.one;
                // The bar is 8 units wide (-14 to -6) and inset 7 at top and bottom, inside the
                // viewport's 18-unit right inset.
                sb.offsetMin = new Vector2(-14, 7);
                sb.offsetMax = new Vector2(-6, -7);
                BookUi.Image(sb, new Color(0.10f, 0.065f, 0.038f, 0.78f), raycast: true);
                var slide = BookUi.Rect("Sliding area", sb);
                BookUi.Fill(slide, 1, 1, 1, 1);
                var handle = BookUi.Rect("Thumb", slide);
                BookUi.Fill(handle);
                var graphic = BookUi.Image(handle, new Color(0.72f, 0.49f, 0.27f, 0.9f), raycast: true);
                scrollbar = sb.gameObject.AddComponent<Scrollbar>();
                scrollbar.handleRect = handle;
                scrollbar.targetGraphic = graphic;
                // BottomToTop matches the ScrollRect's vertical position, where 1 means the top.
                scrollbar.direction = Scrollbar.Direction.BottomToTop;
                scrollbar.navigation = new Navigation { mode = Navigation.Mode.None };
                scroll.verticalScrollbar = scrollbar;
                scroll.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
            }
        }

        public void SetHeight(float height, bool reset = true)
        {
            // X stays 0 because the anchors stretch horizontally; y is the absolute content
            // height.
            Content.sizeDelta = new Vector2(0, height);
            if (reset)
            {
                // Stopping inertia and zeroing the position with a top pivot returns the view to
                // the top.
                scroll.StopMovement();
                Content.anchoredPosition = Vector2.zero;
            }
        }

        public void EnableInput(bool enabled)
        {
            // Returns early when nothing changes, so repeated calls do not stop scrolling again.
            if (hitArea.raycastTarget == enabled)
            {
                return;
            }

            hitArea.raycastTarget = enabled;
            if (scrollbar)
            {
                scrollbar.interactable = enabled;
            }

            if (!enabled)
            {
                // Inertia would otherwise keep the content moving after input is turned off.
                scroll.StopMovement();
            }
        }
    }
}

// Stand-in for TextMeshPro (TMPro), which no registry serves: text components that hold their settings
// and measure text as a monospaced font would; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal }
    public enum TextAlignmentOptions { TopLeft, Left, Center, Right }
    public enum TextWrappingModes { NoWrap, Normal }
    public enum TextOverflowModes { Overflow, Ellipsis }
    public class TMP_FontAsset : ScriptableObject { }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Text : Graphic
    {
        public TMP_FontAsset font;
        public Material fontSharedMaterial;
        public FontStyles fontStyle;
        public float fontSize = 36;
        public TextAlignmentOptions alignment;
        public TextWrappingModes textWrappingMode;
        public TextOverflowModes overflowMode;
        public string text = "";

        // Characters are half the font size wide and lines 1.2 times its size high; words wrap at width when it is above 0.
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            float advance = fontSize / 2, widest = 0; var lines = 0;
            foreach (var paragraph in text.Split('\n'))
            {
                var line = -advance; lines++;
                foreach (var word in paragraph.Split(' ')) { var next = line + advance + word.Length * advance; if (width > 0 && line > 0 && next > width) { lines++; next = word.Length * advance; } line = next; widest = Mathf.Max(widest, line); }
            }
            return new Vector2(widest, lines * fontSize * 1.2f);
        }
    }
}

// Stand-in for TextMesh Pro (TMPro): text components that keep the text, font, style and colour that code sets.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
    [Flags]
    public enum FontStyles {
        Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16,
        SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512
    }

    public class TMP_FontAsset : ScriptableObject {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
    }

    public abstract class TMP_Text : MaskableGraphic {
        private static readonly Regex Tags = new Regex("<[^>]*>");
        private string m_text = "";

        public virtual string text {
            get => m_text;
            set => m_text = value;
        }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public FontStyles fontStyle { get; set; }
        public float lineSpacing { get; set; }
        public float wordSpacing { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;

        public float alpha {
            get => color.a;
            set { Color c = color; c.a = value; color = c; }
        }

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;

        // No glyphs here: the size is estimated from the visible characters, half a font size wide each.
        private string[] VisibleLines() => Tags.Replace(m_text ?? "", "").Split('\n');

        public float preferredWidth {
            get {
                int longest = 0;
                foreach (string line in VisibleLines()) longest = Math.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }

        public float preferredHeight => m_text == null ? 0f : VisibleLines().Length * (fontSize + lineSpacing);
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    // the game only switches the dropdown on and off
    public class TMP_Dropdown : Selectable {
    }
}

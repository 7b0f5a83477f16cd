// Stand-in for TextMesh Pro (TMPro): text components that keep the text, font, style and colour that code sets.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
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
            // Setting only stores the string. TextMesh Pro also marks the component's layout and
            // mesh for a rebuild, which this stub leaves out.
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

    // A click shows the options' list (children "Item N: text" under "Dropdown List"); a click on an item picks it.
    public class TMP_Dropdown : Selectable, IPointerClickHandler {
        [Serializable] public class OptionData {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        private GameObject m_List;
        private int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        /// <summary>
        /// The value is kept exactly as given and no caption is refreshed, unlike TMP_Dropdown,
        /// which clamps it to the options' range and updates the shown caption.
        /// </summary>
        public int value { get => m_Value; set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
        public void SetValueWithoutNotify(int input) => m_Value = input;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public void Show() {
            if (!IsActive() || !IsInteractable() || m_List != null) return;
            m_List = new GameObject("Dropdown List");
            m_List.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++) {
                var item = new GameObject("Item " + i + ": " + options[i].text).AddComponent<DropdownItem>();
                item.transform.SetParent(m_List.transform, false);
                item.dropdown = this;
                item.index = i;
            }
        }
        public void Hide() { if (m_List != null) Destroy(m_List); m_List = null; }

        class DropdownItem : MonoBehaviour, IPointerClickHandler {
            public TMP_Dropdown dropdown;
            public int index;
            public void OnPointerClick(PointerEventData eventData) { dropdown.value = index; dropdown.Hide(); }
        }
    }
}

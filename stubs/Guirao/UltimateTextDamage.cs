// Stand-in for Guirao's Ultimate Text Damage: floating popup texts, not drawn here; Add returns the popup it would show.
using UnityEngine;

namespace Guirao.UltimateTextDamage {
    public class UITextDamage {
        public string text;
        public string key;
        public UITextDamage(string text, string key) { this.text = text; this.key = key; }
    }

    public class UltimateTextDamageManager : MonoBehaviour {
        public UITextDamage Add(string text, Vector3 position, string key = "default") => new UITextDamage(text, key);
        public UITextDamage Add(string text, Transform transform, string key = "default") => new UITextDamage(text, key);
        public UITextDamage Add(string text, Transform transform, Sprite icon, string key = "default") => new UITextDamage(text, key);
    }
}

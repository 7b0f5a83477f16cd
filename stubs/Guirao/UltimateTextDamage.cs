// Stand-in for Guirao's Ultimate Text Damage: floating popup texts, not drawn here; Add returns the popup it shows, and the
// manager keeps the popups on screen until their life time is over.
using System.Collections.Generic;
using UnityEngine;

namespace Guirao.UltimateTextDamage {
    public class UITextDamage {
        public string text;
        public string key;
        public float shownAt;
        public UITextDamage(string text, string key) { this.text = text; this.key = key; }
    }

    public class UltimateTextDamageManager : MonoBehaviour {
        public float lifeTime = 1.5f;
        public readonly List<UITextDamage> shown = new List<UITextDamage>();

        public UITextDamage Add(string text, Vector3 position, string key = "default") => Show(new UITextDamage(text, key));
        public UITextDamage Add(string text, Transform transform, string key = "default") => Show(new UITextDamage(text, key));
        public UITextDamage Add(string text, Transform transform, Sprite icon, string key = "default") => Show(new UITextDamage(text, key));

        UITextDamage Show(UITextDamage popup) {
            popup.shownAt = Time.time;
            shown.Add(popup);
            return popup;
        }

        void Update() => shown.RemoveAll(p => Time.time - p.shownAt > lifeTime);
    }
}

// Stand-in for Febucci's Text Animator (Febucci.UI): a typewriter that shows or hides the whole text of the TMP text beside it at once.
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI.Core {
    public abstract class TypewriterCore : MonoBehaviour {
        public UnityEvent onTypewriterStart = new UnityEvent();
        public UnityEvent onTextShowed = new UnityEvent();
        public UnityEvent onTextDisappeared = new UnityEvent();

        private void SetVisible(int count) {
            TMP_Text target = GetComponent<TMP_Text>();
            if (target != null) target.maxVisibleCharacters = count;
        }

        // The typewriter starts by itself when its object is enabled, as set up in the game's scenes.
        private void OnEnable() => StartShowingText();


        public void StartShowingText(bool restart = false) {
            onTypewriterStart.Invoke();
            SkipTypewriter();
        }

        public void SkipTypewriter() {
            SetVisible(99999);
            onTextShowed.Invoke();
        }

        public void StartDisappearingText() {
            SetVisible(0);
            onTextDisappeared.Invoke();
        }
    }
}

namespace Febucci.UI.Core.Parsing {
    internal static class ParsingNamespace { }
}

namespace Febucci.UI {
    public class TypewriterByCharacter : Core.TypewriterCore { }
}

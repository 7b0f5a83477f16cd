// What a prefab asset holds besides the game's components and that the host stands in for, set from Host/prefabs.json:
// the events of an animator's clips that the code waits for, and a button's persistent onClick call on its own object.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host {
    // e.g. a spawn portal's open clip ends with its closing and its removal
    public class ClipEvents : MonoBehaviour {
        public string whenBool;          // the animator parameter that starts the clip
        public float after = 1f;         // the clip's length, in seconds of game time
        public string[] send = new string[0];   // the messages its events send to the object
        public bool destroy;             // the clip's last event removes the object
        float played = -1f;

        void Update() {
            if (played < 0f) {
                var animator = GetComponent<Animator>();
                if (animator != null && animator.GetBool(whenBool)) played = 0f;
                return;
            }
            played += Time.deltaTime;
            if (played < after) return;
            enabled = false;
            foreach (var m in send) SendMessage(m, SendMessageOptions.DontRequireReceiver);
            if (destroy) Destroy(gameObject);
        }
    }

    // a click on the object sends the message (the prefab's Button.onClick persistent call to a method of its own object)
    public class ClickMessage : MonoBehaviour, IPointerClickHandler {
        public string method;
        public void OnPointerClick(PointerEventData eventData) => SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

public class RegisterEventSystem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Publishes this object's EventSystem to the shared ReferenceManager once, at Start.
        ReferenceManager.instance.eventSystem = gameObject.GetComponent<EventSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

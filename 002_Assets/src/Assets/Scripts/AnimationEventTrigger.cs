/*
 * Lets other callers fire two inspector-configured UnityEvents through parameterless public
 * methods.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationEventTrigger : MonoBehaviour
{
    public UnityEvent event1;
    public UnityEvent event2;
    
    public void fireEvent1()
    {
        event1.Invoke();
    }
    
    public void fireEvent2()
    {
        event2.Invoke();
    }
}

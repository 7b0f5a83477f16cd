using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Re-raises pointer enter and exit as plain events, with this component as the sender. With no
/// subscribers, nothing is raised.
/// </summary>
public class ColliderMouseEvents : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    

    /// <summary>
    /// These are public delegate fields rather than events, so any holder can also invoke or
    /// replace them.
    /// </summary>
    public EventHandler OnMouseEnterEvent;
    public EventHandler OnMouseExitEvent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (OnMouseEnterEvent != null) OnMouseEnterEvent(this, EventArgs.Empty);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnMouseExitEvent != null) OnMouseExitEvent(this, EventArgs.Empty);
    }
}

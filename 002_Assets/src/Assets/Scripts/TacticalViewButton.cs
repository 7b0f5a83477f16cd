using TbsFramework.Cells;
using UnityEngine;

public class TacticalViewButton : MonoBehaviour
{
    public Sprite inactiveSprite;
    public Sprite activeSprite;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Needs a collider on this object and reacts only to the real mouse.
    /// </summary>
    void OnMouseEnter()
    {
        this.GetComponent<SpriteRenderer>().sprite = activeSprite;
    }

    void OnMouseExit()
    {
        this.GetComponent<SpriteRenderer>().sprite = inactiveSprite;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

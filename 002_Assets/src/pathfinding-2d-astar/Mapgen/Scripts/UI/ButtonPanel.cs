using UnityEngine;

public class ButtonPanel : MonoBehaviour
{

    public Color onHoverColor;
    public Color onClickColor;
    public Color defaultColor;
    public SpriteRenderer sprite;
    

    public event System.EventHandler buttonClicked;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Unity mouse callbacks fire only when this object has a collider.
    /// </summary>
    public void OnMouseEnter()
    {
        sprite.color = onHoverColor; 
    }

    public void OnMouseExit()
    {
        sprite.color = defaultColor;
    }


    /// <summary>
    /// The click colour stays until the pointer exits, since no mouse-up handler resets it.
    /// </summary>
    public void OnMouseDown()
    {
       sprite.color = onClickColor;
        buttonClicked?.Invoke(this, System.EventArgs.Empty);
    }

}

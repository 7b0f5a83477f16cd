using UnityEngine;

public class RevealCard : MonoBehaviour
{
    public Sprite hoveringSprite;
    public Sprite defaultSprite;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnMouseEnter()
    {
        // Once a click has started the Animator, hovering no longer swaps sprites.
        if (GetComponent<Animator>().enabled) return;
        GetComponent<SpriteRenderer>().sprite = hoveringSprite;
    }

    public void OnMouseExit()
    {
        if (GetComponent<Animator>().enabled) return;
        GetComponent<SpriteRenderer>().sprite = defaultSprite;
    }

    public void OnMouseDown()
    {
        // Starting the Animator is the reveal. It is never turned off here, so sprite swapping
        // stays off after the first click.
        GetComponent<Animator>().enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

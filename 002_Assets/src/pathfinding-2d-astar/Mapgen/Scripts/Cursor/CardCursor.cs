/*
 * Colours the cursor sprite from two fields that other code sets. setActionPossibile records a
 * highlighted cell and marks the action possible, and setActionNotPossibile clears both. Update
 * repaints the cursor each frame as neutral, possible or not possible. The cursor registers itself
 * with the reference manager when enabled.
 */
using TbsFramework.Cells;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class CardCursor : MonoBehaviour
{


    Color g = new Color(0.4627451f, 0.6235294f, 0.2705882f, 1);
    Color r = new Color(0.6156863f, 0.1960784f, 0.1921569f, 1);
    public Sprite neutral;
    public Sprite possible;
    public Sprite notPossible;

    public SpriteRenderer rend;

 

    public GameManager gm;



    public Cell cellHighlighted;

    public bool actionPossible = false;


    void Awake()
    {
        gm = ReferenceManager.instance.gameManager;
    }




    public void setDefault()
    {
        rend.sprite = neutral;
        rend.color = r;
    }

    public void OnEnable()
    {
        ReferenceManager.instance.cardCursor = this;
    }

    public void OnDestroy()
    {
        // The reference is cleared only on destroy, not on disable.
        ReferenceManager.instance.cardCursor = null;
    }







    public void setPossible()
    {
        rend.sprite = possible;
        rend.color = g;
    }

    public void setNotPossible() {
        rend.sprite = notPossible;
        rend.color = r;
    }

    public void setActionPossibile(Cell cell) { 
        actionPossible = true;
        cellHighlighted = cell;
    }

    /// <summary>
    /// Marks the action possible with no cell; because Update checks cellHighlighted first, the
    /// cursor still shows the neutral sprite.
    /// </summary>
    public void setActionPossibile() {
        setActionPossibile(null);
    }

    public void setActionNotPossibile() {
        actionPossible = false;
        cellHighlighted = null;
    }

    public virtual void Update()
    {
        if (cellHighlighted != null) {

            if (actionPossible)
            {
                setPossible();
            } else {
                setNotPossible();
            }
        }else
        {
            setDefault();
        }

        

       
    }



}

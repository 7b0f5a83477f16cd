/*
 * Drives a TargetLineAnimation line from a start point to the pointer and moves the card cursor
 * along with it. OnEnable snaps the line's end to the pointer at once. Update keeps following the
 * pointer while followMouse is set, and moves the start to startTrans when that is assigned.
 * setRedLine and setGreenLine recolour both ends of the line.
 */
using TbsFramework.Cells;
using UnityEngine;

public class TargetingLine : MonoBehaviour
{
    public TargetLineAnimation targetLineAnimation;
    public CardCursor cursor;
    
    public bool followMouse = true;

    private CardManager cardManager;
    private Vector3 startPos;
    public Transform startTrans;

    public GamepadCursor gamepadCursor;

    // Start is called before the first frame update
    void Start()
    {
        cardManager = ReferenceManager.instance.cardManager;
        this.cursor = this.cardManager.cursor;
    }

    /// <summary>
    /// Writes the start to both the animation and the local field; Update overrides the animation's
    /// start whenever startTrans is set.
    /// </summary>
    public void setStartPos(Vector2 pos)
    {
        targetLineAnimation.startPos = pos;
        this.startPos = pos;
    }

    public void setRedLine()
    {
        // Unity's overloaded equality makes this true once the component has been destroyed, so a
        // late call returns before it touches the line.
        if(this == null)
        {
            return;
        }
        Color color = new Color(157f / 255f, 50f / 255f, 49f / 255f, 255f / 255f);
        
        targetLineAnimation.line.startColor = color;
        targetLineAnimation.line.endColor = color; 
    }

    public void setGreenLine()
    {
        
        Color color = new Color(118f / 255f, 159f / 255f, 69f / 255f, 255f / 255f);

        targetLineAnimation.line.startColor = color;
        targetLineAnimation.line.endColor = color;     }

    /// <summary>
    /// Reads the pointer right away, so the line's end is already placed before the first Update
    /// runs.
    /// </summary>
    public void OnEnable()
    {
        gamepadCursor = ReferenceManager.instance.gamepadCursor;

        Vector3 mousePosition;
        if (Cursor.visible == false)
        {
            mousePosition = new Vector3(gamepadCursor.virtualMouse.position.ReadValue().x,
                gamepadCursor.virtualMouse.position.ReadValue().y, 20);
        }
        else
        {
            mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 20);
        }


        Vector3 mousePos = Camera.main.ScreenToWorldPoint(mousePosition);
        targetLineAnimation.endPos = new Vector2(mousePos.x, mousePos.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (followMouse)
        {
            Vector3 mousePosition;
            if (Cursor.visible == false)
            {
                mousePosition = new Vector3(gamepadCursor.virtualMouse.position.ReadValue().x,
                    gamepadCursor.virtualMouse.position.ReadValue().y, 20);
            }
            else
            {
                mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 20);
            }


            Vector3 mousePos = Camera.main.ScreenToWorldPoint(mousePosition);
            targetLineAnimation.endPos = new Vector2(mousePos.x, mousePos.y);

            if (startTrans != null)
            {
                targetLineAnimation.startPos = startTrans.position;
            }

            // The cursor takes the pointer's world x and y but a fixed z of -0.01.
            cursor.gameObject.transform.position = new Vector3(mousePos.x, mousePos.y, -0.01f);
        }
    }
}

/*
 * Draws a segmented targeting arrow as a cubic Bézier curve from this object, or from followObject
 * when it is set, to the pointer's world position, rebuilt every frame while active. activate and
 * deactivate show or hide the nodes and set a guard flag. greenArrow and redArrow swap materials
 * and toggle the electricity objects. When the system cursor is hidden, the pointer position is
 * read from the gamepad virtual mouse instead of the mouse.
 */
using System.Collections.Generic;
using TbsFramework.Cells;
using TbsFramework.Units;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TargetingArrow : MonoBehaviour
{
    public GameObject arrowHeadPrefab;
    public GameObject arrowNodePrefab;
    public int arrowNodeNum;
    public float scaleFactor;
    public Material greenMat;
    public Material redMat;
    public SpriteRenderer arrowHead;
    public Material headGreenMat;
    public Material headRedMat;
    public Transform followObject;
    public List<GameObject> electricity;
    private bool targetingActive = false;
    private Transform origin;
    /// <summary>
    /// Update needs at least two nodes, because it divides by Count - 1 and reads arrowNodes[1].
    /// </summary>
    public List<Transform> arrowNodes = new List<Transform>();
    private List<Vector2> controlPoints = new List<Vector2>();
    /// <summary>
    /// Multiplied component-wise by the start-to-end offset, so the inner control points move
    /// mostly along y, and the curve bends toward the target in x only near the end.
    /// </summary>
    private readonly List<Vector2> controlPointFactors = new List<Vector2>
    {
       new Vector2(0.3f, 0.8f),
        new Vector2(0.1f, 0.9f)
    };

    public GamepadCursor gamepadCursor;


    private void Awake()
    {
        origin = GetComponent<Transform>();
        arrowNodes.ForEach(a =>
        {
            // Parks every node at (-1000, -1000) until targeting starts.
            a.GetComponent<Transform>().position = new Vector2(-1000, -1000);

        });
        // Four slots for the start, the two inner control points and the end, overwritten on every
        // Update.
        for (int i = 0; i < 4; i++)
        {
            controlPoints.Add(Vector2.zero);
        }
    }

    private void OnEnable()
    {
        gamepadCursor = ReferenceManager.instance.gamepadCursor;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void greenArrow()
    {
        arrowNodes.ForEach(a =>
        {
            a.transform.GetChild(0).GetComponent<SpriteRenderer>().material = greenMat;

        });
        electricity.ForEach(a =>
        {
            a.SetActive(true);
        });

        arrowHead.material = headGreenMat;
    }

    public void redArrow()
    {
        arrowNodes.ForEach(a =>
        {
            a.transform.GetChild(0).GetComponent<SpriteRenderer>().material = redMat;
        });
        electricity.ForEach(a =>
        {
            a.SetActive(false);
        });
        arrowHead.material = headRedMat;
    }

    /// <summary>
    /// Repeated calls while already active do nothing.
    /// </summary>
    public void activate()
    {
        if (targetingActive)
            return;

        targetingActive = true;

        arrowNodes.ForEach(a =>
        {
            a.gameObject.SetActive(true);
        });
    }

    public void deactivate()
    {
        if (!targetingActive)
            return;
        
        targetingActive = false;
        arrowNodes.ForEach(a =>
        {
            a.GetComponent<Transform>().position = new Vector2(-1000, -1000);
        });

        arrowNodes.ForEach(a =>
        {
            a.gameObject.SetActive(false);
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (!targetingActive)
        {
            return;
        }

        if (followObject == null)
        {
            controlPoints[0] = new Vector2(origin.position.x, origin.position.y);
        }
        else
        {
            controlPoints[0] = (Vector2)followObject.position;
        }
        Vector3 mousePosition;
        // A hidden cursor selects the gamepad's virtual mouse; the z of 20 is the depth passed to
        // ScreenToWorldPoint.
        if(Cursor.visible == false)
        {
            mousePosition = new Vector3(gamepadCursor.virtualMouse.position.ReadValue().x,
                gamepadCursor.virtualMouse.position.ReadValue().y, 20);
        }
        else
        {
            mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 20);
        }

        
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(mousePosition);
        controlPoints[3] = new Vector2(mousePos.x, mousePos.y);

        // For example, a start of (0,0) and an end of (10,10) give control points (3,8) and (1,9).
        controlPoints[1] = controlPoints[0] + (controlPoints[3] - controlPoints[0]) * controlPointFactors[0];
        controlPoints[2] = controlPoints[0] + (controlPoints[3] - controlPoints[0]) * controlPointFactors[1];

        for (int i = 0; i < arrowNodes.Count; i++)
        {
            // T = log2(i/(n-1) + 1) runs from 0 to 1 in steps that shrink toward the end; with
            // five nodes, T is 0, 0.32, 0.58, 0.81 and 1.
            float T = Mathf.Log(1f * i / (arrowNodes.Count - 1) + 1, 2);
            arrowNodes[i].position = new Vector2(
                            Mathf.Pow(1 - T, 3) * controlPoints[0].x + 3 * Mathf.Pow(1 - T, 2) * T * controlPoints[1].x + 3 * (1 - T) * Mathf.Pow(T, 2) * controlPoints[2].x + Mathf.Pow(T, 3) * controlPoints[3].x,
                            Mathf.Pow(1 - T, 3) * controlPoints[0].y + 3 * Mathf.Pow(1 - T, 2) * T * controlPoints[1].y + 3 * (1 - T) * Mathf.Pow(T, 2) * controlPoints[2].y + Mathf.Pow(T, 3) * controlPoints[3].y
                        );

            // Each node faces along the segment from the node before it, as a signed angle from
            // up; node 0 has no predecessor and copies node 1's rotation afterwards.
            if (i > 0)
            {
                Vector3 angle = new Vector3(0, 0, Vector2.SignedAngle(Vector2.up, arrowNodes[i].position - arrowNodes[i - 1].position));
                arrowNodes[i].rotation = Quaternion.Euler(angle);
            }
        }
        arrowNodes[0].transform.rotation = arrowNodes[1].transform.rotation;
    }
}

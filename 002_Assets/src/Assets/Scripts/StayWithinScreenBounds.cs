/*
 * Keeps a rendered object inside a fixed world-space window on every frame. Crossing the
 * horizontal limits mirrors its local x to the other side of its parent, while crossing the
 * vertical limits clamps its world y. Each limit is shifted by half the renderer's size, measured
 * once in Start.
 */
using TbsFramework.Cells;
using TbsFramework.HOMMExample;
using UnityEngine;

public class StayWithinScreenBounds : MonoBehaviour
{
    private float xMin = 2;
    private float xMax = 7;
    private float yMax = 10;
    private float yMin = 8.7f;

    private Vector3 wrld;

    public float half_szX;
    public float half_szY;

    public Vector3 startLocalPos;



    void Start()
    {
        half_szX = GetComponent<Renderer>().bounds.size.x / 2;
        half_szY = GetComponent<Renderer>().bounds.size.y / 2;
        startLocalPos = this.transform.localPosition;
    }



    private Vector3 posVec;

    void Update()
    {
        posVec = transform.position;

        if (posVec.x >= xMax - half_szX)
        {
            this.transform.localPosition = new Vector3(this.transform.localPosition.x * -1, this.transform.localPosition.y, this.transform.localPosition.z);
        }
        if (posVec.x <= xMin - half_szX)
        {
            this.transform.localPosition = new Vector3(this.transform.localPosition.x * -1, this.transform.localPosition.y, this.transform.localPosition.z);
        }
        if (posVec.y >= yMax - half_szY)
        {
            // With half_szY of 0.5, for example, y is held at 9.5 whenever it reaches or passes
            // it.
            posVec.y = yMax - half_szY;
            transform.position = posVec;
        }
        if (posVec.y <= yMin - half_szY)
        {
            posVec.y = yMin - half_szY;
            transform.position = posVec;
        }
    }
}

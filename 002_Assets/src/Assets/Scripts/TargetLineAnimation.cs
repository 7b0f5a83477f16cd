using UnityEngine;

/// <summary>
/// Draws the targeting line of a card: an arc from the card (startPos) to the cursor (endPos), on a LineRenderer.
/// </summary>
public class TargetLineAnimation : MonoBehaviour
{
    public LineRenderer line;
    public Vector2 startPos;
    public Vector2 endPos;
    public int segments = 20;
    [Tooltip("How high the arc rises, as a part of its length")]
    public float arcHeight = 0.25f;

    void Start()
    {
        if (line == null)
        {
            line = GetComponent<LineRenderer>();
        }
    }

    void Update()
    {
        if (line == null)
        {
            return;
        }
        Vector2 middle = (startPos + endPos) / 2f;
        Vector2 control = middle + Vector2.up * Vector2.Distance(startPos, endPos) * arcHeight;
        line.positionCount = segments + 1;
        for (int i = 0; i <= segments; i++)
        {
            float t = (float)i / segments;
            Vector2 point = (1 - t) * (1 - t) * startPos + 2 * (1 - t) * t * control + t * t * endPos;
            line.SetPosition(i, new Vector3(point.x, point.y, 0));
        }
    }
}

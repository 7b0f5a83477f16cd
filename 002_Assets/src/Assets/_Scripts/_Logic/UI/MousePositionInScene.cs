using UnityEngine;

/// <summary>
/// Converts the mouse screen position to world space each frame using the main camera.
/// </summary>
public class MousePositionInScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        //do with this mouse position what you want
        Vector3 mouseInWorldSpace = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}

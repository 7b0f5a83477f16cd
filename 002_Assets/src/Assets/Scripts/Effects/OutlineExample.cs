/*
 * Pulses the outline thickness of this renderer's material every frame, between 0 and 2, along a
 * sine of elapsed time.
 */
using UnityEngine;

public class OutlineExample : MonoBehaviour
{
  private Material material;

    private void Awake()
    {
        material = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    private void Update()
    {
       var value = Mathf.Sin(Time.time) + 1;
        material.SetFloat("_OutlineThickness", value);
    }
}

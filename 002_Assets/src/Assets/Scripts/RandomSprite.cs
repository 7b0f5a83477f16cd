using System.Collections.Generic;
using UnityEngine;

// Gives a decoration (an asteroid...) one of its sprites at random and keeps it spinning.
// A faster spin (AsteroidSpin raises rotationSpeed on click) slows back down to the base speed.
public class RandomSprite : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();
    public SpriteRenderer spriteRenderer;
    public float rotationSpeed = 6f;
    public float baseRotationSpeed = 6f;
    public float slowDownRate = 0.5f;

    void Start()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        if (spriteRenderer != null && sprites.Count > 0)
        {
            spriteRenderer.sprite = sprites[Random.Range(0, sprites.Count)];
        }
        transform.Rotate(0f, 0f, Random.Range(0f, 360f));
        if (Random.Range(0, 2) == 1)
        {
            baseRotationSpeed = -baseRotationSpeed;
            rotationSpeed = baseRotationSpeed;
        }
    }

    void Update()
    {
        transform.Rotate(0f, 0f, rotationSpeed * Time.deltaTime);
        rotationSpeed = Mathf.Lerp(rotationSpeed, baseRotationSpeed, slowDownRate * Time.deltaTime);
    }
}

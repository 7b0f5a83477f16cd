using UnityEngine;

public class ParticleGhostTrail : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public ParticleSystem ps;
    // Start is called before the first frame update
    void Start()
    {
        // The particles use the renderer's sprite as texture sheet frame 0. Without a sprite the
        // particle object is turned off.
        if (spriteRenderer.sprite != null)
        {
            ps.textureSheetAnimation.SetSprite(0, spriteRenderer.sprite);
        } else {
            ps.gameObject.SetActive(false);
        }
    }
}

/*
 * Drives a background sprite whose look depends on the player's shard count. Start records the
 * renderer's tint, its material colour and its "_HsvSaturation" value, then forces all three to
 * full white and saturation 1. In a scene with a game manager that is not heading to rewards, it
 * runs seq, which eases back to the recorded values and, with fewer than 4 shards, flashes an
 * alternate sprite using negative and greyscale shader effects. Without a game manager it just
 * shows one of the three phase sprites at random. seq depends on Start having captured the
 * originals first.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MadnessBackgrounds : MonoBehaviour {
    public SpriteRenderer render;
    public Sprite phase1;
    public Sprite phase2;
    public Sprite phase3;
    public PlayerManager pm;
    public Color originalDimColor;
    public Color originalMatDimColor;
    public float originalHsvSaturation;
    Sprite spriteFlash;


	// Use this for initialization
	void Start () {
        // An unset phase2 makes the component do nothing at all, so the originals are never
        // captured and seq never runs.
        if (phase2 == null) {
            return;
        }
        originalDimColor = render.color;
        originalMatDimColor = render.material.color;
        originalHsvSaturation = render.material.GetFloat("_HsvSaturation");
        if (ReferenceManager.instance.gameManager != null) {
            // When goToRewards is set, the renderer keeps its authored colours and no flash
            // sequence plays.
            if (!ReferenceManager.instance.gameManager.goToRewards) {
                render.color = Color.white;
                render.material.color = Color.white;
                render.material.SetFloat("_HsvSaturation", 1);
                StartCoroutine("seq");
            }
        } else {
            render.color = Color.white;
            render.material.color = Color.white;
            render.material.SetFloat("_HsvSaturation", 1);
            // The integer overload of Random.Range excludes its upper bound, so 0, 1 and 2 each
            // pick one phase and the default case is never reached.
            switch (Random.Range(0,3)) {
                case 0: 
                    render.sprite = phase1;
                    break;
                case 1: render.sprite = phase2;
                    break;
                case 2: 
                    render.sprite = phase3;
                    break;
                default: break;
            }
        }
        
	}
	
    IEnumerator seq() {
        DOTweenModuleSprite.DOColor(render, originalDimColor, 3f).SetDelay(1f);

        render.material.DOColor(originalMatDimColor, 3f).SetDelay(1f);

        // The material float has no tween shortcut, so it is tweened through a getter and setter
        // pair, easing from 1 back to the saved saturation.
        DOTween.To(() => render.material.GetFloat("_HsvSaturation"),
        x => render.material.SetFloat("_HsvSaturation", x), originalHsvSaturation, 3f).SetEase(Ease.OutExpo).SetDelay(1f);

        // This wait is shorter than the 1 s delay plus the 3 s tweens, so the flash starts while
        // the colours are still easing back.
        yield return new WaitForSeconds(2f);
        pm = ReferenceManager.instance.playerManager;

        // Shard thresholds work like this: 0 or 1 shard flashes phase3, 2 or 3 shards flash
        // phase2, and 4 or more skip the flash entirely.
        if (pm.getShardsNum() < 4) {
            if (pm.getShardsNum() < 2) {
                spriteFlash = phase3;
                
            } else spriteFlash = phase2;

            SoundEffectManager.instance.backgroundHorror();
            render.sprite = spriteFlash;
            render.material.SetFloat("_NegativeAmount", 1f);
            render.material.SetFloat("_GreyscaleBlend", 1f);

            yield return new WaitForSeconds(0.05f);
            render.sprite = phase1;
            
            yield return new WaitForSeconds(0.05f);
            render.sprite = spriteFlash;
            yield return new WaitForSeconds(0.1f);

            // The loop body runs exactly once, giving one extra phase1 and flash swap with the
            // negative effect dropped to 0.8 in between.
            for (int i = 0; i < 1; i++) {
                yield return new WaitForSeconds(0.1f);
                render.sprite = phase1;
                render.material.SetFloat("_NegativeAmount", 0.8f);
                yield return new WaitForSeconds(0.1f);
                render.sprite = spriteFlash;
                render.material.SetFloat("_NegativeAmount", 1f);
            }
            yield return new WaitForSeconds(0.1f);

            // Both shader effects go to 0 for a 0.3 s plain frame before the final flash.
            render.sprite = phase1;
            render.material.SetFloat("_NegativeAmount", 0f);
            render.material.SetFloat("_GreyscaleBlend", 0f);

            yield return new WaitForSeconds(0.3f);

            render.sprite = spriteFlash;
            render.material.SetFloat("_NegativeAmount", 0.8f);
            render.material.SetFloat("_GreyscaleBlend", 1f);

            yield return new WaitForSeconds(0.1f);

            // After this point the sprite is not swapped back, so spriteFlash stays displayed
            // while greyscale and negative fade to 0 over 2 s.
            DOTween.To(() => render.material.GetFloat("_GreyscaleBlend"),
            x => render.material.SetFloat("_GreyscaleBlend", x), 0, 2).SetEase(Ease.OutExpo);

            DOTween.To(() => render.material.GetFloat("_NegativeAmount"),
            x => render.material.SetFloat("_NegativeAmount", x), 0, 2).SetEase(Ease.OutExpo);

        }

    }

    // Update is called once per frame
    void Update () {

	}

}

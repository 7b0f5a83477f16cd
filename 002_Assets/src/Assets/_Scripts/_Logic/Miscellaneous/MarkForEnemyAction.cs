/*
 * Animates a crosshair onto the target unit each time the object is enabled. The vertical line
 * slides to the unit's x and the horizontal line to its y, while Update keeps the square at their
 * crossing as it shrinks from 1.5 to 0.49 and blinks. All three fade in and later fade out.
 * Completion of the square's fade disables the object, and OnDisable then scatters the lines to
 * random spots so the next enable slides in from elsewhere.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarkForEnemyAction : MonoBehaviour
{
    [SerializeField]
    GameObject horizontal;

    [SerializeField]
    GameObject vertical;

    [SerializeField]
    GameObject square;

    public TbsFramework.Units.Unit unit;

    /// <summary>
    /// This is a duration multiplier. For example, an animSpeedAddition of 2 gives 0.5, which
    /// halves each wait and tween. OnEnable runs before Start, so on the first enable this is still
    /// 1.
    /// </summary>
    float speedMod = 1;
    void Start()
    {
        if (SettingsManager.instance.isFastAnimEnabled()) {
            speedMod = 1/ReferenceManager.instance.animSpeedAddition;
        }
    }
    private void Update()
    {
        // Recomputed every frame so the square tracks the crossing point while both lines are
        // tweening.
        square.transform.position = new Vector3(vertical.transform.position.x, horizontal.transform.position.y);
    }

    IEnumerator anim() {
        SoundEffectManager.instance.enemyTurnIntent();
        yield return new WaitForSeconds(0.3f * speedMod);
        square.SetActive(true);
        yield return new WaitForSeconds(0.1f * speedMod);
        square.SetActive(false);
        yield return new WaitForSeconds(0.1f * speedMod);
        square.SetActive(true);
    }

    private void OnEnable()
    {
        // With no unit there is no target, so nothing animates and the object stays enabled.
        if (unit == null) {
            return;
        }

        StartCoroutine(anim());

        vertical.GetComponent<SpriteRenderer>().DOFade(1, 0.2f * speedMod);
        horizontal.GetComponent<SpriteRenderer>().DOFade(1, 0.2f * speedMod);
        square.GetComponent<SpriteRenderer>().DOFade(1, 0.2f * speedMod);

        square.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        square.transform.DOScale(new Vector3(0.49f, 0.49f, 1), 0.4f * speedMod);
        vertical.transform.DOMoveX(unit.transform.position.x, 0.3f * speedMod);
        horizontal.transform.DOMoveY(unit.transform.position.y, 0.3f * speedMod);

        // Only the delay is scaled by speedMod here; the 0.3 s fade duration is not.
        vertical.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).SetDelay(0.5f * speedMod);
        horizontal.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).SetDelay(0.5f* speedMod);
        // Deactivating the object here triggers OnDisable, which resets the lines for the next
        // use.
        square.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).SetDelay(0.5f* speedMod).OnComplete(() =>
        { gameObject.SetActive(false); });
    }

    private void OnDisable()
    {
        horizontal.transform.position = horizontal.transform.position.WithY(Random.Range(7.8f, 10));
        vertical.transform.position = vertical.transform.position.WithX(Random.Range(0.45f, 7.6f));
    }
}

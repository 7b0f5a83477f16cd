/*
 * Runs the battlefield hex grid's intro and outro. Unless the game is going straight to rewards,
 * Start launches a coroutine that fades each hex sprite in a staggered wave, then slides three
 * side panels in and shows the icons and hand-size UI. A win or defeat triggers animateHide, which
 * runs only once. It tweens the background, slides the panels out, drops the card rack, and fades
 * the hexes in reverse order, disabling each hex and its units when its fade ends. While forceOff
 * is set, LateUpdate holds every hex sprite at alpha 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;

using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

using TbsFramework.HOMMExample;
using TbsFramework.Cells;
using TbsFramework.Units;

public class AnimateHexController : MonoBehaviour
{
    public Color defaultColor;

    [Serializable]
    public class NestedNodes
    {
        public SpriteRenderer[] sprite;
    }
    public NestedNodes[] nodes;
    
    private bool hideActivated;
    /// <summary>
    /// Starts true so the grid stays invisible during the opening wait; both animateShow and
    /// animateHide clear it so the tweens can drive alpha.
    /// </summary>
    private bool forceOff = true;
    
    /// <summary>
    /// Set only for the Severed character, so disableUnitsOnCell leaves that ship active.
    /// </summary>
    private Unit payload = null;

    public GameObject leftSide;
    public GameObject rightSide;
    public GameObject topSide;

    public GameObject icons;
    
    public BackgroundManager backgroundManager;
    
    public GameObject handSizeObj;

    public GameObject cardsRack;

    public bool doNotRemoveUnits;
    void Start()
    {
        // The panels start 1.5 units off to the sides and top; animateShow tweens each one back to
        // 0, and animateHide sends them out again.
        leftSide.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1.5f, 0f);
        rightSide.GetComponent<RectTransform>().anchoredPosition = new Vector2(1.5f, 0f);
        topSide.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 1.5f);
        
        icons.SetActive(false);
        
        handSizeObj.SetActive(false);
        
        // With goToRewards set, no show runs and win/defeat are not subscribed, so forceOff stays
        // true and the grid stays transparent.
        if (!ReferenceManager.instance.gameManager.goToRewards)
        {
            StartCoroutine(animateShow());
            
            ReferenceManager.instance.gameManager.OnWin += GameManagerOnOnWin;
            ReferenceManager.instance.gameManager.OnDefeat += GameManagerOnOnDefeat;
        }
    }

    /// <summary>
    /// Setting doNotRemoveUnits before hiding keeps the units and effects on each hex, while the
    /// hexes themselves are still deactivated.
    /// </summary>
    private void GameManagerOnOnDefeat(object sender, EventArgs e)
    {
        // Reset our battlefield
        doNotRemoveUnits = true;
        animateHide();
    }

    private void GameManagerOnOnWin(object sender, EventArgs e)
    {
        // Reset our battlefield
        animateHide();
    }

    IEnumerator animateShow()
    {
        yield return 0;

        yield return new WaitForSeconds(1f);
        
        SoundEffectManager.instance.battlefieldOnline();
        
        // Cleared only after the one-second wait, so LateUpdate stops overwriting alpha just as
        // the fades are queued.
        forceOff = false;
        
        float delayTime = 0f;
        // The delay accumulates across all sprites. Each row's step is 0.02·0.9^t. With three
        // sprites per row, row 0 starts at 0, 0.02 and 0.04, and row 1 starts at 0.06 with steps
        // of 0.018.
        float rowDelayStep = 0.02f;

        int t = 1;
        foreach (NestedNodes node in nodes)
        {
            foreach (var sprite in node.sprite)
            {
                var seq = DOTween.Sequence();

                // Each sprite flashes to alpha 0.8, then settles at a faint resting alpha, taking
                // 0.25 s for each half.
                seq.Append(sprite.DOFade(0.8f, 0.25f).SetDelay(delayTime));
                seq.Append(sprite.DOFade(0.1411765f, 0.25f));

                delayTime += rowDelayStep;

            }
            
            rowDelayStep = 0.02f * Mathf.Pow(0.9f, t);
            t = t + 1;
        }
        
        // The panel slide starts as soon as the fades are queued, not after they finish, after
        // only a 0.25 s delay.
        SoundEffectManager.instance.battlefieldOnlineUISlideIn();
                
        leftSide.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.5f).SetDelay(0.25f);
        rightSide.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.5f).SetDelay(0.25f);
        // All three panel tweens share the same duration and delay, so topSide's completion alone
        // triggers OnShowComplete.
        topSide.GetComponent<RectTransform>().DOAnchorPosY(0f, 0.5f).SetDelay(0.25f).OnComplete(() =>
        {
            OnShowComplete();
        });
    }

    public void OnShowComplete()
    {
        // Make icons render after the animation shows up
        icons.SetActive(true);
        
        handSizeObj.SetActive(true);
    }

    public void animateHide()
    {
        // We need to disable the hiding animation from playing multiple times
        if (hideActivated) return;
        
        SoundEffectManager.instance.battlefieldOffline();
        
        hideActivated = true;
        
        // This matters when a win or defeat arrives before the show has cleared the flag.
        forceOff = false;

        float delayTime = 0f;
        float rowDelayStep = 0.02f;
        
        
        handSizeObj.SetActive(false);
        
        if (backgroundManager.backgroundInst != null)
        {
            var background = backgroundManager.backgroundInst.GetComponent<SpriteRenderer>();
            background.DOColor(Color.white, 3f).SetDelay(1f);
            background.material.DOColor(Color.white, 3f).SetDelay(1f);
            DOTween.To(() => background.material.GetFloat("_HsvSaturation"), x => background.material.SetFloat("_HsvSaturation", x), 1, 3f).SetEase(Ease.OutExpo).SetDelay(1f);
        }
        
        icons.SetActive(false);
        SoundEffectManager.instance.battlefieldOfflineUISlideOut();

        leftSide.GetComponent<RectTransform>().DOAnchorPosX(-1.5f, 0.5f).SetDelay(0.5f);
        rightSide.GetComponent<RectTransform>().DOAnchorPosX(1.5f, 0.5f).SetDelay(0.5f);
        topSide.GetComponent<RectTransform>().DOAnchorPosY(1.5f, 0.5f).SetDelay(0.5f);
        // The rack's Animator is switched off before its move tween, and the rack is deactivated
        // once it reaches y = -4.
        cardsRack.GetComponent<Animator>().enabled = false;
        
        cardsRack.transform.DOMoveY(-4, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {
            cardsRack.SetActive(false);
        });

        if (ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Severed)
        {
            var payloadArray = ReferenceManager.instance.gameManager.cellGridManager.GetPayloadShip();
            // Takes the first payload ship if there is one; otherwise payload stays null.
            if (payloadArray.Count != 0)
            {
                payload = payloadArray[0];
            }
        }
        
        // The hexes fade from the last row and last sprite backward. The step shrinks by 0.95 per
        // row: 0.02, then 0.019, then 0.01805.
        for (int l = nodes.Length; l > 0; l--)
        {
            for (int k = nodes[l-1].sprite.Length; k > 0; k--)
            {
                var sprite = nodes[l-1].sprite[k-1];
                var hex = sprite.transform.parent.gameObject.GetComponent<HOMMHex>();
                
                var seq = DOTween.Sequence();
                
                seq.Append(sprite.DOFade(0.8f, 0.25f).SetDelay(delayTime));
                // OnComplete is attached to the whole sequence, so the hex is disabled only after
                // both fades finish; each closure captures its own hex.
                seq.Append(sprite.DOFade(0f, 0.25f)).OnComplete(() =>
                {
                    disableUnitsOnCell(hex);
                });
                
                delayTime += rowDelayStep;
            }

            rowDelayStep = rowDelayStep * 0.95f;
        }
        
        StartCoroutine(hideCellGrid());
    }

    public void disableCell(GameObject go)
    {
        go.SetActive(false);
    }

    IEnumerator hideCellGrid()
    {
        yield return new WaitForSeconds(2f);
    }
    
    /// <summary>
    /// The hex is always deactivated. Units and effects are touched only when doNotRemoveUnits is
    /// false, and then units with PlayerNumber 0 and the payload ship stay active.
    /// </summary>
    public void disableUnitsOnCell(HOMMHex hex)
    {
        if (!doNotRemoveUnits)
        {
            List<Unit> units = hex.GetCurrentUnits();
            foreach (var unit in units)
            {
                // Add preserve to a payload ship animation in case of severed, so it remains visible below the overlay
                // This is done because we do not call a shipReplace animation because there is no incoming ship
                // attach the payload above the payload unit so he doesnt get hidden below move shop overlay
                if (unit.PlayerNumber != 0 && unit != payload)
                {
                    unit.gameObject.SetActive(false);
                }
            }

            foreach (var fx in hex.effects)
            {
                fx.forceDestroy();
            }            
        }
        
        hex.gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes defaultColor with alpha 0 into every hex sprite each frame while forceOff is true,
    /// overriding any other color set earlier in the frame.
    /// </summary>
    public void LateUpdate()
    {
        if (forceOff)
        {
            foreach (NestedNodes node in nodes)
            {
                foreach (var sprite in node.sprite)
                {
                    var c = defaultColor;
                    
                    c = new Color(c.r, c.g, c.b, 0);
                    sprite.color = c;
                }
            }
        }
    }
}

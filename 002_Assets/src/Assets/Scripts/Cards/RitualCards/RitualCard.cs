/*
 * Base class for ritual cards. Start resolves every reference itself without calling base.Start,
 * and loads localized name and description text. Glow, heat cost and heat-based playability are
 * all disabled. Playing the card runs a coroutine that moves it to a fixed spot, shakes it, spawns
 * animationEffect, calls the subclass's cardRitualAction, and then runs the deplete animation.
 * Card interaction stays disabled for the whole sequence.
 */
using System.Collections;

using GalvoLia.Common.Patterns;
using GalvoLia.CLog.Core;

using DG.Tweening;
using TbsFramework.Cells;
using TbsFramework.Grid;
using TbsFramework.Units;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RitualCard : Card
{
    public GameObject animationEffect;
    public GameObject ritualStory;
    /// <summary>
    /// Seconds the mouse has rested on the card while not targeting; reset to 0 otherwise.
    /// </summary>
    private float timeHovering;

    public override void Start()
    {
        logger = CLogManager.Instance.GetLogger(this);
        tickManager = ReferenceManager.instance.tickManager;
        targeting = gameObject.GetComponent<Targeting>();
        targeting.card = this;
        // The null-conditional leaves cellGrid null when no CellGrid object exists, and
        // initCardStats checks for that.
        cellGrid = GameObject.Find("CellGrid")?.GetComponent<CellGrid>();
        gm = ReferenceManager.instance.gameManager;
        // Children are looked up by exact name. If a child is renamed, Find returns null and the
        // chained access throws.
        cardSprite = transform.Find("CardSprite").gameObject.GetComponent<SpriteRenderer>();
        cardTopAnchor = transform.Find("TopOfTheCard").gameObject.transform;
        ritualStory = transform.Find("RitualStory").gameObject;
        cardExhaustAnim = transform.Find("CardExhaust").gameObject;
        cardUnlockedAnim = transform.Find("CardUnlockedAnim").gameObject.GetComponent<Animator>();
        cardGleamAnim = transform.Find("CardGleamAnim").gameObject.GetComponent<Animator>();
        highlightCard = transform.Find("CardHighlight-Sheet_2").gameObject;
        dimCard = transform.Find("CantAffordEnergy").gameObject;
        cardText = transform.Find("CardDescription").gameObject.GetComponent<TextMeshPro>();
        cardName = transform.Find("CardName").gameObject.GetComponent<TextMeshPro>();
        cardRemainsInHand = true;
        keywordsUIManager = GetComponent<KeywordsUIManager>();
        descriptionTemplate = LocalHelper.GetLocalizedTextInTable(getInternalID(), "Cards_local");
        addKeywords(true);
        // Keywords are underlined first and the result is stored back as the template, so
        // formatDescription works from the underlined text.
        cardText.text = ReferenceManager.instance.keywordManager.underlineKeywordsInString(descriptionTemplate);
        descriptionTemplate = cardText.text;
        cardName.text = LocalHelper.GetLocalizedTextInTable(getInternalID(), "Card_name_local");
        cardText.text = formatDescription();
    }
    /// <summary>
    /// Only hooks turnEnded to the grid's TurnEnded event. addToKeywords is ignored, and nothing
    /// happens without a cellGrid.
    /// </summary>
    public override void initCardStats(bool addToKeywords=false)
    {
        if (cellGrid == null)
        {
            return;
        }
        cellGrid.TurnEnded += turnEnded;
    }


    public override void DeGlow()
    {
    }
    public override void Glow()
    {
    }

    public override void addHeatCost()
    {
    }
    /// <summary>
    /// Ritual cards always report zero heat.
    /// </summary>
    public override int getHeatCost()
    {
        return 0;
    }

    public override void cardPlayedAnimation()
    {
        StartCoroutine(cardPlayedAnimationSequence());
    }
    /// <summary>
    /// Timeline: a 0.25 s move, then a 1 s shake, with the ritual effect firing 0.75 s into the
    /// shake. Depletion follows 0.25 s later, about 1.25 s after the start, and interaction is
    /// re-enabled afterwards.
    /// </summary>
    IEnumerator cardPlayedAnimationSequence()
    {
        gm.disableCardInteractability();
        SoundEffectManager.instance.ritualCardEldritchBlast();
        // The card's target position and the effect's spawn point are the same fixed world
        // position.
        transform.DOMove(new Vector3(4.045f, 8.53f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        transform.DOShakePosition(1f, new Vector3(0.05f,0.05f), 10, 90).SetEase(Ease.InExpo);
        Instantiate(animationEffect, new Vector3(4.045f, 8.53f), Quaternion.identity);
        yield return new WaitForSeconds(0.75f);
        cardRitualAction();
        yield return new WaitForSeconds(0.25f);
        gameObject.GetComponent<CardDepleteAnim>().ritualDeplete();
        gm.enableCardInteractability();
    }

    /// <summary>
    /// Does nothing by default; ritual subclasses put their effect here.
    /// </summary>
    public virtual void cardRitualAction()
    {
        
    }
    
    public override void setIsPlayableHeat(bool val)
    {
    }
    
    public override void Update()
    {
        base.Update();
        // Targeting or not hovering resets the timer and stops further accumulation this frame.
        if (targeting.isTargeting || !mouseOverCard)
        {
            timeHovering = 0;
            return;
        }
        if (mouseOverCard)
        {
            timeHovering += Time.deltaTime;
        }
    }

    public override Card.CardFaction GetCardFaction()
    {
        return Card.CardFaction.RITUAL;
    }
}

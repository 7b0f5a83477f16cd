/*
 * Controls the animated seal over the ritual button and picks the ritual card it offers. Game
 * manager events call adjustButton whenever cards are drawn, played or made interactable again.
 * That method opens or closes the seal based on the hand, while disable, defeat and win events
 * close it. ritualIsSealed turns every one of these paths into a no-op, so an empty ritual deck at
 * Start, or a used ritual, freezes the seal closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TbsFramework.Cells;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;


public class RitualSeal : MonoBehaviour
{
    public bool ritualIsSealed;
    public Animator animator;
    public GameManager gm;
    public Collider2D collider;
    public RitualButton ritualButton;
    [SerializeField]
    private UnityEngine.InputSystem.InputActionReference ritualAction;
    public GameObject controllerIcon;

    public Card rituaCard;

    private bool used = false;
    // Start is called before the first frame update
    void Start()
    {
        // This runs while ritualIsSealed still holds its default false, so the seal is always
        // forced closed once, even when the deck turns out to be empty.
        sealDown();
        
        if (gm.cardManager.ritualDeck.Count > 0)
        {
            ritualIsSealed = false;
        }
        else ritualIsSealed = true;

        gm.OnCardPlayed += cardPlayed;
        gm.OnCardDrawn += GmOnOnCardDrawn;
        gm.OnDisableCardInteract += GmOnOnDisableCardInteract;
        gm.OnEnableCardInteract += GmOnOnEnableCardInteract;
        gm.OnDefeat += GmOnOnDisableCardInteract;
        gm.OnWin += GmOnOnDisableCardInteract;
        gm.cellGridManager.PlayerTurnStarted += CellGridManagerOnPlayerTurnStarted;
        gm.cellGridManager.GameStarted += CellGridManagerOnGameStarted;
    }

    private void CellGridManagerOnGameStarted(object sender, EventArgs e)
    {
        if (gm.cardManager.ritualDeck.Count > 0)
        {
            rituaCard = ReferenceManager.instance.cardManager.getRandomRitualCardFromDeck();
        }
    }

    private void CellGridManagerOnPlayerTurnStarted(object sender, EventArgs e)
    {
        // Until the ritual is used, a fresh random ritual card is chosen at the start of every
        // player turn, replacing the one picked at game start.
        if (!used && gm.cardManager.ritualDeck.Count > 0)
        {
            rituaCard = ReferenceManager.instance.cardManager.getRandomRitualCardFromDeck();
        }
    }

    private void adjustButton()
    {
        if (ritualIsSealed) return;
        // Only non-malfunction cards count toward the sacrifice threshold, but the full-hand check
        // counts all cards.
        var numberOfCardsInHand = gm.cardManager.cardsInHand.Where(c => !c.isMalfunction).Count();
        if (gm.cardManager.ritualDeck.Count > 0 && numberOfCardsInHand >=
            GameManager.numberOfCardsToSacrifice) sealUp();
        if (numberOfCardsInHand < GameManager.numberOfCardsToSacrifice) sealDown();
        // These checks run in order, so a full hand closes the seal even right after sealUp opened
        // it.
        if (gm.cardManager.cardsInHand.Count == GameManager.MAX_HAND_SIZE) sealDown();
    }

    private void GmOnOnEnableCardInteract(object sender, EventArgs e)
    {
        adjustButton();
    }

    private void GmOnOnDisableCardInteract(object sender, EventArgs e)
    {
        if (ritualIsSealed) return;
        sealDown();
    }

    private void GmOnOnCardDrawn(object sender, EventArgs e)
    {
        adjustButton();
    }

    public void cardPlayed(object sender, EventArgs e)
    {
        adjustButton();
    }
    
    public void sealUp()
    {
        if (ritualIsSealed) return;
        // The open sound plays only when the animator is not already open. sealDown plays its
        // close sound on every call.
        if (!animator.GetBool("SealOpen")) SoundEffectManager.instance.ritualCardButtonOpen();
        animator.SetBool("SealOpen", true);
        collider.enabled = false;
        controllerIcon.SetActive(true);
        
    }

    public void sealDown()
    {
        if (ritualIsSealed) return;
        SoundEffectManager.instance.ritualCardButtonClose();
        animator.SetBool("SealOpen", false);
        collider.enabled = true;
        controllerIcon.SetActive(false);
    }

    public void ritualIsUsed()
    {
        StartCoroutine("sealIt");
        controllerIcon.SetActive(false);
        used = true;
    }

    IEnumerator sealIt()
    {
        yield return new WaitForSeconds(2f);
        // sealDown must run before the flag is set, because it returns early once ritualIsSealed
        // is true; swapping these two lines would leave the seal open.
        sealDown();
        ritualIsSealed = true;
    }

    // Update is called once per frame
    void Update()
    {
    }
}

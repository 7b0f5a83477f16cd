/*
 * Parks the player's ships in fixed slot transforms after a win, or when ParkShips is called. Each
 * ship is turned -90° on z, its collider is disabled, and it is recorded in ships so the group can
 * later fly out together. The i-th ship goes to slots[i]; for the Severed character the first
 * payload ship goes to slots[3]. Single ships can fly out to the right and a replacement can fly
 * into a slot from the left. shipSwap records the replacement once its entry tween completes.
 */
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

using UnityEngine;
using TbsFramework.Units;
using DG.Tweening;

public class AnimateParkingShips : MonoBehaviour
{
    public List<Transform> slots;
    /// <summary>
    /// Starts empty and is filled in slot order by animate, so an index here matches a slot index.
    /// </summary>
    public List<GameObject> ships = new List<GameObject>();
    
    public GameObject payloadShip;

    // Start is called before the first frame update
    void Start()
    {
        ReferenceManager.instance.gameManager.OnWin += GameManagerOnOnWin;
    }

    private void GameManagerOnOnWin(object sender, System.EventArgs e)
    {
        StartCoroutine(animate());
    }

    public void ParkShips()
    {
        StartCoroutine(animate());
    }
    
    IEnumerator animate()
    {
        yield return new WaitForSeconds(1f);
        
        // Animate and disable collider for player ships
        int i = 0;
        // Needs at least as many slots as player ships, because ship i indexes slots[i].
        foreach (var ship in ReferenceManager.instance.gameManager.cellGridManager.GetPlayerShipUnits())
        {
            ship.transform.DOMove(slots[i].position, 1f);
            ship.unitSprite.transform.DORotate(new Vector3(0,0,-90f), 1f);
            ship.gameObject.GetComponent<CircleCollider2D>().enabled = false;
            ships.Add(ship.gameObject);
            i++;
        }

        // Check if playing with severed, if yes then move the payload ship also to the mothership location
        if (ReferenceManager.instance.playerManager.characterType == PlayerManager.CharacterType.Severed)
        {
            // Indexes [0] and slots[3] directly, so this needs at least one payload ship and at
            // least four slots.
            var payload = ReferenceManager.instance.gameManager.cellGridManager.GetPayloadShip()[0];
            payload.transform.DOMove(slots[3].position, 1f);
            payload.unitSprite.transform.DORotate(new Vector3(0,0,-90f), 1f);
            payloadShip = payload.gameObject;
        }
    }

    public void animateShipLeave(GameObject go)
    {
        Vector3 loc = go.transform.position;
        loc = loc.WithX(loc.x+20f);
        
        // The ship moves 20 units right after a 2.5 s delay; the onPlay sound fires when the move
        // starts playing.
        go.transform.DOMove(loc, 1f).SetEase(Ease.InQuad).SetDelay(2.5f).onPlay = SoundEffectManager.instance.shipReplaceFlyOut;
    }
    
    public void animateShipEnter(GameObject go, int slotInd)
    {
        Vector3 loc = slots[slotInd].transform.position;
        
        go.transform.position = loc;
        // The ship starts 5 units left of the slot and eases into it after the same 2.5 s delay
        // that animateShipLeave uses.
        go.transform.position = go.transform.position.WithX(go.transform.position.x-5f);

        go.transform.DOMove(loc, 1f).SetEase(Ease.OutQuad).SetDelay(2.5f).OnComplete(() =>
        {
            shipSwap(go, slotInd);
        }).onPlay = SoundEffectManager.instance.shipReplaceFlyIn;
    }

    public void animateAllShipsLeaving()
    {
        SoundEffectManager.instance.transitionShipsFlyOut();
        foreach (var ship in ships)
        {
            Vector3 loc = ship.transform.position;
            loc = loc.WithX(loc.x + 20f);
            ship.transform.DOMove(loc, 1f).SetEase(Ease.InQuad);
        }
        
        // in case severed move also the payload ship
        if (payloadShip != null)
        {
            Vector3 loc = payloadShip.transform.position;
            loc = loc.WithX(loc.x + 20f);
            payloadShip.transform.DOMove(loc, 1f).SetEase(Ease.InQuad);
        }
    }

    /// <summary>
    /// An index inside the list replaces that entry. An index at or past Count makes the indexer
    /// throw, and the exception is swallowed, so the ship is appended at the end instead.
    /// </summary>
    public void shipSwap(GameObject go, int index)
    {
        try
        {
            ships[index] = go;
            return;
        }
        catch (System.Exception e)
        {
        }
        
        ships.Add(go);
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    
}

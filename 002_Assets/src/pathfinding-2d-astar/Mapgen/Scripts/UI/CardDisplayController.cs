/*
 * Lays cards out on shelves. shelveCards gives each card a fresh anchor object under this
 * transform and makes the card follow it at speed 8. resetShelf destroys all anchors. The
 * controller registers itself with the reference manager while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDisplayController : MonoBehaviour
{
    public GameObject cardDisplayAnchor;



    void Start()
    {
    }

    public void shelveCards(List<Card> cards)
    {
        foreach (Card card in cards)
        {
            card.gameObject.GetComponent<CardShelved>().init();
            // init runs first so the card's references are set even if its own Start has not run
            // yet.
            card.gameObject.GetComponent<CardShelved>().shelveIt(addShelf(), 8);
        }
        
    }

    public void OnEnable()
    {
        ReferenceManager.instance.cardDisplayController = this;
    }

    public void OnDisable()
    {
        ReferenceManager.instance.cardDisplayController = null;
    }

    public void resetShelf()
    {
        foreach (Transform child in gameObject.transform) {

            Destroy(child.gameObject);
        }
    }
    GameObject addShelf()
    {
        GameObject shelf = Instantiate(cardDisplayAnchor, transform.position, Quaternion.identity);
        shelf.transform.SetParent(this.transform);
        return shelf;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

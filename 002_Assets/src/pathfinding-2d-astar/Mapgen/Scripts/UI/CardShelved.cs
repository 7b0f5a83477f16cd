/*
 * Makes a card follow a shelf anchor through its MMFollowTarget component. shelveIt points the
 * follower at the anchor, sets the follow speed and makes the card non-interactive. unShelfIt
 * clears the target and sets the speed to 4. init caches the references and must run before
 * shelveIt.
 */
using MoreMountains.Tools;
using UnityEngine;

public class CardShelved : MonoBehaviour
{
    public CardDisplayController cardDisplayController;

    protected MMFollowTarget cardFollow;
    public GameObject followObj;
    public GameObject sacrificeAnimPrefab;
    public Card card;

    void Start()
    {
        this.init();
    }
    public void init() {

        cardDisplayController = ReferenceManager.instance.cardDisplayController;
        cardFollow = this.gameObject.GetComponent<MMFollowTarget>();
        card = this.gameObject.GetComponent<Card>();


    }

    public void shelveIt(GameObject shelveObj, int speed = 8)
    {

        cardFollow.FollowPositionSpeed = speed;
        followObj = shelveObj;
        cardFollow.Target = followObj.transform;

        card.disableInteractability();
        

    }

    public void unShelfIt()
    {
        // Interactivity is not restored here.
        cardFollow.Target = null;
        cardFollow.FollowPositionSpeed = 4;
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

  
}

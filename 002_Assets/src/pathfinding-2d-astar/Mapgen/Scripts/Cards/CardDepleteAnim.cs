/*
 * Moves a card off the play area using one of three effects. teleportOut and ritualDeplete spawn
 * an effect prefab at the card. After a short delay they move the card to the game manager's
 * hidden-cards location and disable this component. deplete sends ritual cards down the ritual
 * path; other cards first show their own exhaust effect for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardDepleteAnim : MonoBehaviour
{
    public GameObject cardDepleteAnim;
    public Card card;
    public GameManager gm;

    public GameObject ritualDepleteAnim;

    public GameObject fireAnimation;

    /// <summary>
    /// When false, depleteAnimation skips the exhaust sound.
    /// </summary>
    public bool PlaySound = true;


    // Start is called before the first frame update
    void Start()
    {
        card = this.gameObject.GetComponent<Card>();
        gm = ReferenceManager.instance.gameManager;
    }

    public void teleportOut()
    {
        Instantiate(cardDepleteAnim, transform.position, Quaternion.identity);

        StartCoroutine("teleportOutAnimation");
    }

    IEnumerator teleportOutAnimation()
    {
        yield return new WaitForSeconds(0.2f);
        gm.cardsParent.transform.InverseTransformPoint(gm.CardsHiddenLocation.transform.position);
        this.transform.position = gm.CardsHiddenLocation.transform.position;
        this.enabled = false;
    }

    public void deplete()
    {

        // The cast yields null for any card that is not a RitualCard, and for a null card.
        if (card as RitualCard != null)
        {
            ritualDeplete();
        }
        else {

            StartCoroutine(depleteAnimation());
        }

    }


    IEnumerator depleteAnimation()
    {
        card.cardExhaustAnim.SetActive(true);
        if (PlaySound) {
            SoundEffectManager.instance.exhaustCard();        
        }

        yield return new WaitForSeconds(1f);
        // If the game manager is gone after the one-second wait, the card stays where it is and
        // its exhaust effect stays active.
        if (gm == null) {
            yield break;
        }
        gm.cardsParent.transform.InverseTransformPoint(gm.CardsHiddenLocation.transform.position);
        this.transform.position = gm.CardsHiddenLocation.transform.position;
        this.enabled = false;
        card.cardExhaustAnim.SetActive(false);
    }

    public void ritualDeplete()
    {
        Instantiate(ritualDepleteAnim, transform.position, Quaternion.identity);

        StartCoroutine("ritualDepleteAnimation");
    }

    IEnumerator ritualDepleteAnimation()
    {
        // The random delay of 0.1 to 0.5 seconds makes several ritual cards depleted together
        // vanish at different moments.
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        gm.cardsParent.transform.InverseTransformPoint(gm.CardsHiddenLocation.transform.position);
        this.transform.position = gm.CardsHiddenLocation.transform.position;
        this.enabled = false;
    }

    public void ritualSelectedAnimation() {

        fireAnimation.SetActive(true);

    }



    // Update is called once per frame
    void Update()
    {
        
    }
}

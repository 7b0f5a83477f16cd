/*
 * When `play` is called, this spawns a card prefab at this object's position and flies it toward
 * `target`, which must be set beforehand. On arrival it plays the feedback on the GameManager's
 * `deckSprite`. The flying card is a separate instance, so this component survives each flight.
 * `Update` steers and moves the card each frame until it is within `detonationDistance`. Then
 * `endEffect` hides the card's `cardMovingAnim` child and destroys the instance 0.3 seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

public class CardTravelToDeckAnimation : MonoBehaviour
{
    public GameObject cardDiscardedPrefab;
    public Vector3 target;
    public GameObject spriteObj;
    private float fpsCounter;
    private bool move = false;
    public GameObject cardFlyingObj;
    public float speed = 0.012f;
    public float rotateSpeed = 9f;
    public float randomRotSpeed = 0f;

    public GameManager gm;

    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
    }

    private float rotateAcc = 22f;
    private bool bulletTraveling = true;
    float fps = 7f;
    public float detonationDistance = 0.14f;
    private float extraRotSpeed;



public virtual void endEffect()
{
    spriteObj.SetActive(false);
    gm.deckSprite.GetComponent<MoreMountains.Feedbacks.MMF_Player>().PlayFeedbacks();
    move = false;
    StartCoroutine(DestroySelf());
}
protected IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(0.3f); 
        Destroy(cardFlyingObj);
        // Re-arms the arrival guard so a later `play` can end its own flight.
        bulletTraveling = true;
    }

public virtual void Update()
{
    if(move)
    {

        // Stops the flight if the instance was destroyed elsewhere, since the transform access
        // below would otherwise fail.
        if(cardFlyingObj == null)
        {
            move = false;
            return;
        }

        if(Vector2.Distance(cardFlyingObj.transform.position, target) > detonationDistance)
            {
                extraRotSpeed += Time.deltaTime*15f;

                fpsCounter += Time.deltaTime;
                if (fpsCounter >= 1f / fps)
                {
                    fpsCounter = 0; // Reset the counter for the next frame
                }

                Vector3 vectorToTarget = target - cardFlyingObj.transform.position;
                Vector3 right = Vector3.Cross(Vector3.forward, vectorToTarget);
                Quaternion lookRotation = Quaternion.LookRotation(vectorToTarget, right);

                lookRotation.x = 0f;
                lookRotation.y = 0f;
                cardFlyingObj.transform.rotation = Quaternion.Slerp(cardFlyingObj.transform.rotation, lookRotation, Time.deltaTime * (rotateSpeed + extraRotSpeed + randomRotSpeed));

                cardFlyingObj.transform.Translate(Vector2.right * speed * Time.deltaTime);
                return;
            }

         if(bulletTraveling)
         {
            bulletTraveling = false;
            endEffect();
         }
    }

}

private void setMove()
{
    move = true;
}

public void play()
{
    randomRotSpeed = UnityEngine.Random.Range(-2, 2);

    // The 90 degree z rotation makes the card's local right axis, along which it moves, point up
    // at launch.
    cardFlyingObj = GameObject.Instantiate(cardDiscardedPrefab, transform.position, Quaternion.Euler(0f, 0f, 90f));
    // Requires the prefab to have a child named `cardMovingAnim`; `endEffect` hides it on arrival.
    spriteObj = cardFlyingObj.transform.Find("cardMovingAnim").gameObject;
    // The card waits at the spawn point for 0 to 0.5 seconds until `setMove` runs.
    Invoke("setMove",0+UnityEngine.Random.Range(0f, 0.5f));
}

}

/*
 * Flies this object toward a target, either a followed GameObject or a fixed point. Each frame it
 * turns toward the target around the z-axis and moves along its own right axis at speed. Once
 * within detonationDistance, it hides spriteObj, stops, and destroys itself one second later. Its
 * turn rate grows during flight, and near the target it becomes so large that the object snaps to
 * face it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BMGainedAnim : MonoBehaviour
{
    public float speed = 0.012f;
    public float rotateSpeed = 9f;

    /// <summary>
    /// Makes sure endEffect runs only once per arrival.
    /// </summary>
    public bool bulletTraveling = true;

    public GameObject targetGO;
    public Vector3 target;
    
    public GameObject spriteObj;

    float fpsCounter = 0f;
    float fps = 7f;
    bool move = false;

    public GameObject cardFlyingObj;

    public float detonationDistance = 0.14f;

    public float randomRotSpeed;

    public GameManager gm;

    private float extraRotSpeed = 0f;

    void Start()
    {
        gm = ReferenceManager.instance.gameManager;
        // Integer Range excludes the maximum, so this picks -2, -1, 0 or 1.
        randomRotSpeed = Random.Range(-2, 2);
        cardFlyingObj = gameObject;
        move = true;
    }
    
    public virtual void endEffect()
    {
        spriteObj.SetActive(false);
        move = false;
        
        StartCoroutine(DestroySelf());
    }
    
    protected IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(1f);
        Destroy(cardFlyingObj);
        bulletTraveling = true;
    }
    
    public virtual void Update() {
        if (move) {
            if (targetGO) {
                target = targetGO.transform.position;
            }
            
            // Within three times the detonation distance (0.42 by default), this rate pushes the
            // Slerp factor past 1, which clamps, so the object faces the target outright.
            if (Vector2.Distance(cardFlyingObj.transform.position, target) < detonationDistance*3f) {
                extraRotSpeed = 100000000f;
            }
            
            if (Vector2.Distance(cardFlyingObj.transform.position, target) > detonationDistance) {
                // Adds 15 per second of flight, so turning tightens the longer the object travels.
                extraRotSpeed += Time.deltaTime*15f;
                fpsCounter += Time.deltaTime;
                if (fpsCounter >= 1f/fps) {
                    fpsCounter = 0f;
                }
                
                Vector3 difference = target - cardFlyingObj.transform.position;

                Vector3 Z = Vector3.Cross(Vector3.forward, difference);
                Quaternion rotation = Quaternion.LookRotation(difference, Z);
                // Keeping only the z and w components leaves a rotation about the z-axis, which
                // fits 2D movement.
                rotation.x = 0.0f;
                rotation.y = 0.0f;

                cardFlyingObj.transform.rotation = Quaternion.Slerp(cardFlyingObj.transform.rotation, rotation, Time.deltaTime * (rotateSpeed+extraRotSpeed+randomRotSpeed));
                
                // Translate works in local space, so the object moves the way it currently faces.
                cardFlyingObj.transform.Translate(Vector2.right * speed * Time.deltaTime);
            } else {
                if (bulletTraveling) {
                    bulletTraveling = false;
                    endEffect();
                }
            }
        }
    }
    
    private void setMove()
    {
        move = true;
    }
}

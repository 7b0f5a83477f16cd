/*
 * Plays the ship's death as soon as it is created. A death sound plays at once, and four small
 * explosions appear at random offsets of up to 0.15 units in x and y within the first 0.8 seconds.
 * One large explosion appears at the centre at 0.6 seconds, and the object is removed after 2
 * seconds.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class PlayerShipDeathAnim : MonoBehaviour
{
    public GameObject explosionEffect;
    public GameObject bigExplosionEffect;
    public MMFeedbacks mMF_Player;


    void Start()
    {
        playAnim();
    }

    void addExplosionObject()
    {
        GameObject.Instantiate(explosionEffect, new Vector3(gameObject.transform.position.x + UnityEngine.Random.Range(-0.15f, 0.15f), gameObject.transform.position.y + UnityEngine.Random.Range(-0.15f, 0.15f), gameObject.transform.position.z),	Quaternion.identity);

    }

   void addBigExplosion()
    {
        GameObject.Instantiate(bigExplosionEffect, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y , gameObject.transform.position.z),	Quaternion.identity);
    }

    void destroySelf()
    {
        Destroy(gameObject);
    }

    public void playAnim()
    {
        
        // Each delay is drawn separately, so the small blasts arrive in varying order before or
        // around the large one.
        Invoke("addExplosionObject",UnityEngine.Random.Range(0f, 0.8f));
        Invoke("addExplosionObject", UnityEngine.Random.Range(0f, 0.5f));
        Invoke("addExplosionObject", UnityEngine.Random.Range(0f, 0.2f));
        Invoke("addExplosionObject", UnityEngine.Random.Range(0f, 0.6f));

        Invoke("addBigExplosion", 0.6f);

        Invoke("destroySelf", 2);


        SoundEffectManager.instance.PlayerShipDeath();
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}

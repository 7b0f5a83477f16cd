/*
 * Plays a unit death effect on Start. Four small explosions appear at random offsets of up to 0.15
 * units, each within 0.8 s; a big explosion follows at 0.6 s; and the object destroys itself at 2
 * s.
 */
using UnityEngine;
using MoreMountains.Feedbacks;

public class BasicUnitDeathAnim : MonoBehaviour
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
        Instantiate(explosionEffect, new Vector3(gameObject.transform.position.x + Random.Range(-0.15f, 0.15f), gameObject.transform.position.y + Random.Range(-0.15f, 0.15f), gameObject.transform.position.z), Quaternion.identity);
    }
        
    void addBigExplosion()
    {
        Instantiate(bigExplosionEffect, gameObject.transform.position, Quaternion.identity);
    }

    void destroySelf()
    {
        Destroy(gameObject);
    }

    public void playAnim()
    {
        // Invoke finds methods by name string, so renaming these methods breaks the calls without
        // a compile error.
        Invoke("addExplosionObject", Random.Range(0.0f, 0.8f));
        Invoke("addExplosionObject", Random.Range(0.0f, 0.5f));
        Invoke("addExplosionObject", Random.Range(0.0f, 0.2f));
        Invoke("addExplosionObject", Random.Range(0.0f, 0.6f));

        Invoke("addBigExplosion", 0.6f);

        Invoke("destroySelf", 2f);
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Draws an animated beam between `startObject` and `endObject` with a two-point LineRenderer,
 * cycling through `textures` at `fps` frames per second. `Fire` sets the duration, places the
 * optional blast-off and impact effects at the two ends, and starts the animation. `Update` keeps
 * the line and the impact effect on the moving ends. Once the duration passes, `stopFiring` shows
 * the end texture, hides the effects and destroys the object. A `permenant` beam never times out,
 * and losing either end destroys the beam.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserAnimation : MonoBehaviour
{
    public LineRenderer line;
    public GameObject startObject;
    public GameObject endObject;
    public Texture[] textures;
    public Texture startEndTexture;
    public GameObject laserBlastOff;
    public GameObject laserImpact;
    private int animationStep;
    public float fps = 10f;
    private float fpsCounter;
    private float animationTime;
    private float animationElapsedTime;
    public bool playAtStart = false;
    private bool animationPlaying;

    /// <summary>
    /// Passed to `Fire` when `playAtStart` is set; `Update` compares the duration with elapsed
    /// seconds.
    /// </summary>
    public int durationStart = 4000;

    public bool permenant;

    void Start()
    {
        if(playAtStart)
        {
            Fire(durationStart);
        }
    }

    public void Fire(float duration)
    {
        animationTime = duration;
        if(SettingsManager.instance.isFastAnimEnabled())
        {
            // For example, a duration of 2 with `animSpeedAddition` 2 ends after 1 second.
            animationTime /= ReferenceManager.instance.animSpeedAddition;
        }
        line.SetPosition(0, startObject.transform.position);
        line.SetPosition(1, endObject.transform.position);
        line.material.SetTexture("_MainTex", textures[0]);

        if(laserBlastOff!=null)
        {
            laserBlastOff.SetActive(true);
            laserBlastOff.transform.position = startObject.transform.position;
            // The blast effect's up axis points from start to end along the beam; the impact
            // effect below faces back toward the start.
            laserBlastOff.transform.up = endObject.transform.position - startObject.transform.position;
        }
        if(laserImpact!=null)
        {
            laserImpact.SetActive(true);
            laserImpact.transform.position = endObject.transform.position;
            laserImpact.transform.up = startObject.transform.position - endObject.transform.position;
        }

        animationPlaying = true;
    }

IEnumerator stopFiring()
{
    if(startEndTexture != null)
    {
        line.material.SetTexture("_MainTex", startEndTexture);
    }
    if(laserBlastOff!=null)
    {
        laserBlastOff?.SetActive(false);
    }
    if(laserImpact!=null)
	{
        laserImpact?.SetActive(false);
	}

    // Keeps the end texture visible for one animation frame (0.1 seconds at the default 10 fps)
    // before the object is removed.
    yield return new WaitForSeconds(1f/fps);


    Destroy(gameObject);
    
}

    // Update is called once per frame
    void Update()
    {
        // Destroy takes effect after this frame, so the check below stops this frame from using a
        // missing end.
        if(endObject == null || startObject==null)
        {
            Destroy(gameObject);
        }
        if(animationPlaying && line!=null)
        {
            if(endObject == null || startObject==null || line==null)
            {
                return;
            }

            line.SetPosition(0, startObject.transform.position);
            line.SetPosition(1, endObject.transform.position);

            if(laserImpact!=null)
            {
                laserImpact.transform.position = endObject.transform.position;
                laserImpact.transform.up = startObject.transform.position - endObject.transform.position;
            }
     

            fpsCounter += Time.deltaTime;
            animationElapsedTime += Time.deltaTime;
            //Really prevents delaying the card ending
            if(!permenant && animationElapsedTime > animationTime)
            {
                animationPlaying = false;

                // Clearing `animationPlaying` first makes later frames skip this block, so the
                // coroutine starts only once.
                StartCoroutine(stopFiring());

                return;

            }
            if (fpsCounter >= 1f / fps)
            {
                animationStep++;
               // Wraps back to the first texture; with 4 textures the steps run 1, 2, 3, 0.
               if (animationStep == textures.Length)
                {
                   animationStep = 0;
                }
                line.material.SetTexture("_MainTex", textures[animationStep]);
                fpsCounter = 0; // Reset the counter for the next frame
            }
        }
        
    }
}

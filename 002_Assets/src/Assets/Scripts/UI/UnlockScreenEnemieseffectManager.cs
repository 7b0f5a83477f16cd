/*
 * Pools the flying enemy sprites for the unlock screen. showEffect takes the first idle object,
 * gives it the sprite, enables it (which starts its own animation) and moves it to the animating
 * list. Each object returns itself to the idle list when it finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockScreenEnemieseffectManager : MonoBehaviour
{
    public List<UnlockScreenKilledEnemy> projectiles;


    public List<UnlockScreenKilledEnemy> projectilesAnimating;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void showEffect(Sprite sprite)
    {
        // Requires at least one idle object in projectiles.
        projectiles[0].gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
        projectiles[0].gameObject.SetActive(true);
        projectilesAnimating.Add(projectiles[0]);
        projectiles.RemoveAt(0);

    }
}

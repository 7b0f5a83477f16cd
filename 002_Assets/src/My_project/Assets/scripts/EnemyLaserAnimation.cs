/*
 * Draws an enemy laser attack. For each muzzle it instantiates laserPrefab at the origin, links
 * the LaserAnimation's start to that muzzle and its end to the target, and fires it. An empty
 * muzzle list draws nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Sprites;
using TbsFramework.Units;

public class EnemyLaserAnimation : EnemyAttackAnimation
{
    public GameObject laserPrefab;
    void Start()
    {
        
    }
    override
    public void fireAnimation(GameObject target, List<GameObject> muzzles)
    {
        foreach (GameObject muzzle in muzzles)
        {
            GameObject laser = Instantiate(laserPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
            LaserAnimation l = laser.GetComponent<LaserAnimation>();
            l.startObject = muzzle;
            l.endObject = target;
            l.Fire(0.5f);
        }
        
    }

    void Update()
    {
        
    }
}

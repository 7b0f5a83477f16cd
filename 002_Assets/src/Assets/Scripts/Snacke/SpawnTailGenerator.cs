/*
 * Grows a chain of Snacke nodes behind the head when the object starts. After 1.5 seconds it
 * repeatedly asks the newest node for a free cell, spawns tailPrefab there, and links it to the
 * previous node in both directions. Each new node shares the head reference and is registered with
 * the grid manager. It stops early when no cell is returned. Afterwards the last node's animator
 * is set to Tail, and this object's attack AI picks its next ability.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalvoLia.CLog.Core;
using GalvoLia.Common.Patterns;
using DG.Tweening;
using TbsFramework.Cells;
using UnityEngine;

namespace TbsFramework.Units.Abilities
{
public class SpawnTailGenerator : MonoBehaviour
{
    //can be used for making a snake or anything when you need to instantiate objects in linear chains
    protected CLogger logger;
    public int numberOfNodes = 1;
    public GameObject tailPrefab;

    protected void Start()
    {
        this.logger = Singleton<CLogManager>.Instance.GetLogger(this, null);
        this.logger.Info("generate tail", new object[0]);

        StartCoroutine(spawnTail());
    }
    private IEnumerator spawnTail()
    {
        Snacke unit = this.GetComponent<Snacke>();
        GameManager gm = ReferenceManager.instance.gameManager;
        yield return new WaitForSeconds(1.5f);

        SoundEffectManager.instance.snekGrow();

        for (int i = 0; i < numberOfNodes; i++)
        {
            // Because unit advances to each new node, every cell is requested from the current end
            // of the chain.
            Cell cell = unit.GetCellToUse();
            if (cell == null)
            {
                break;
            }

            // Only the first node rotates the orientation, turning it to face away from the new
            // segment. For a cell directly to the right, atan2 gives 0 and the angle is 180. The
            // tween lasts |180/360|*0.15 = 0.075 seconds.
            if (i == 0)
            {
                Vector3 degree = cell.transform.position - unit.unitOrientation.transform.position;
                degree.Normalize();
                float angle=180f + Mathf.Atan2(degree.y,degree.x) * 180 / Mathf.PI;

                unit.unitOrientation.transform.DOLocalRotate(new Vector3(0f,0f,angle),Mathf.Abs((angle/360)*.15f));
                    
            }
            GameObject tail = Instantiate(tailPrefab, cell.transform.position, Quaternion.identity);
            Snacke tailComp=tail.GetComponent<Snacke>();
            tail.transform.parent = gm.cellGridManager.unitRoot.transform;
            tailComp.Cell = cell;
            tailComp.prev =unit.GetComponent<Snacke>();
            // Every node points at the same head, not at its immediate predecessor.
            tailComp.head = unit.head;
            unit.GetComponent<Snacke>().next = tail.GetComponent<Snacke>();
            gm.cellGridManager.AddUnit(tail.GetComponent<Transform>(), cell);
            // Advances to the node just created, so the next iteration extends from it.
            unit=tailComp;
            tail.GetComponent<Snacke>().initializeLaser();
            
            // Spawns one node per frame.
            yield return null;
        }
        // unit is now the last node; if no node was spawned, the head itself gets Tail set to
        // true.
        unit.unitSprite.gameObject.GetComponent<Animator>().SetBool("Tail",true);
        this.GetComponent<Snacke>()._attackAIAction.selectNextAbility();

    }
}
}

/*
 * Plays a fixed, endless pattern of popup texts over this transform. The pattern is a single armor
 * "1", a burst of six at 0.2 s intervals, a "Status Enabled" string, then another burst of six
 * with a status popup inserted on the fourth step. Start must fetch popupTextManager before the
 * coroutine first uses it.
 */
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TbsFramework.Grid;
using TbsFramework.Units.Abilities;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class PopupText : MonoBehaviour
{
    public PopupTextManager popupTextManager;
    // Start is called before the first frame update
    void Start()
    {
        popupTextManager = ReferenceManager.instance.popupTextManager;
        StartCoroutine("anim");

    }

    IEnumerator anim()
    {
        // The loop never exits, so popups keep coming until the GameObject is deactivated or
        // destroyed.
        while (true) {
            yield return new WaitForSeconds(1);
            popupTextManager.ultimateTextDamageManager.Add("1", transform, "armor");
            yield return new WaitForSeconds(1);

            for (int i = 0; i < 6; i++) {
                popupTextManager.ultimateTextDamageManager.Add("1", transform, "armor");
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(1);

            popupTextManager.ultimateTextDamageManager.Add("Status Enabled", transform, "string");

            yield return new WaitForSeconds(1);

            for (int i = 0; i < 6; i++)
            {
                popupTextManager.ultimateTextDamageManager.Add("1", transform, "armor");
                // With i equal to 3, the status text appears alongside the fourth armor popup of
                // the burst.
                if (i == 3)
                {
                    popupTextManager.ultimateTextDamageManager.Add("Status Enabled", transform, "string");
                }
                yield return new WaitForSeconds(0.2f);
            }

        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

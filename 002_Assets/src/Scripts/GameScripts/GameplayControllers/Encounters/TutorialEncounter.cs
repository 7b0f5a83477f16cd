/*
 * Runs only the base EncounterScript start-up, adding no behaviour of its own.
 */
using TbsFramework.Players;
using TbsFramework.Units;
using UnityEngine;

public class TutorialEncounter : EncounterScript
{
    protected override void Start()
    {
        base.Start();
    }
}

/*
 * Serializable tutorial progress; the wormhole entry is a counter and the others are flags.
 */
using System;

[Serializable]
public class TutorialData
{
	public bool hadCombatTutorial;
	public bool tutorialModeEnabled;
	public bool hadDiceTutorial;
	public int hadWormholeTutorial;
	public bool hadRitualTutorial;
}

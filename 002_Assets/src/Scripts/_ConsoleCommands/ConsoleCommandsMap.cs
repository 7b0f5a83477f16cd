/*
 * Adds a SaveGame console command that forwards to the shared DataPersistenceManager instance.
 */
using DG.Tweening;
using SmartConsole;
using TbsFramework.Cells;
using UnityEngine;
using MoreMountains.Tools;
using TbsFramework.Units;
using UnityEngine.SceneManagement;

public class ConsoleCommandsMap : CommandBehaviour
{
	//injectables
	public DataPersistenceManager dataPersistenceManager;

	protected override void Start()
	{
		base.Start();
		// This overwrites any inspector-assigned value, so SaveGame uses whatever singleton exists
		// when Start runs.
		dataPersistenceManager = DataPersistenceManager.instance;
	}

	#region Save Based Commands

	[Command]
	public void SaveGame()
	{
		dataPersistenceManager.SaveGame();
	}

	#endregion

}

/*
 * Disk save storer that keeps its files in a save subfolder. It can also re-store an existing slot
 * 1 file, plain or encrypted, through the storer's normal write path.
 */
using System;
using System.IO;
using UnityEngine;
using PixelCrushers;


public class CustomDiskStorage : DiskSavedGameDataStorer{

	void OnEnable(){
	}

	protected override string GetBasePath() {
		return base.GetBasePath() + "/save";
	}

	public void MigrateNonEncryptedFile(){
		var fileName = "save_1.dat";
		string filePath = Path.Combine(GetBasePath(), fileName);
		// A missing or empty file is left alone.
		if (!File.Exists(filePath)) return ;
		string dataToLoad = ReadStringFromFile(filePath);
		if (string.IsNullOrEmpty(dataToLoad)) return ;
		SavedGameData data = null;
		try
		{
			data = SaveSystem.Deserialize<SavedGameData>(dataToLoad);
		}
		catch (Exception)
		{
			// ignored
		}
		// If the plain parse returned null or threw, it retries after decrypting with a fixed
		// passphrase. A failed decrypt parses an empty string instead.
		if(data==null){
			try
			{
				string decryptedData;
				data = SaveSystem.Deserialize<SavedGameData>(EncryptionUtility.TryDecrypt(dataToLoad, "SAVE_PASSPHRASE_PLACEHOLDER", out decryptedData) ? decryptedData : string.Empty);
			}
			catch (Exception)
			{
				// ignored
			}
		}
		if (data != null) StoreSavedGameData(1, data);
	}

    public static void SaveDecryptedFile(string fullPath, string dataToLoad)
    {
        // Writes next to the given path with a _decrypted suffix, replacing any earlier copy.
        fullPath = fullPath + "_decrypted";
        using (var writer = new StreamWriter(fullPath))
        {
            writer.WriteLine(dataToLoad);
        }
    }
}

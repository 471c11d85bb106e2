/*
 * Keeps the easy bot's saved settings (AIEasy, the binary file "AIEasy" in persistentDataPath):
 * loads them, counts each game played against bots, and switches the bot to normal settings.
 */
using System;
using UnityEngine;

namespace ArtificialIntelligence.Data
{
	[Serializable]
	internal class BotAssetManager
	{
		private const string fileName = "AIEasy";
		internal AIEasy asset;

		/// <summary>
		/// The same folder Utility.Extensions.FirstFiveLevelsEnd reads the file from.
		/// </summary>
		private static string FilePath() => Application.persistentDataPath + "/";

		/// <summary>
		/// A fresh asset (no games, no pickups searched) when nothing has been saved yet.
		/// </summary>
		internal void InitializeAsset()
		{
			asset = ScriptableObject.CreateInstance<AIEasy>();
			asset = LoadManager.LoadBinary(asset, fileName, FilePath());
		}

		internal void SaveGame()
		{
			asset.gameWithBotPlayed++;
			LoadManager.SaveBinary(asset, fileName, FilePath());
		}

		/// <summary>
		/// A normal bot also looks for boosts, shields and first-aid kits.
		/// </summary>
		internal void SetNormalSettings()
		{
			asset.checkForBoost = true;
			asset.checkForShields = true;
			asset.checkForFirstAidKit = true;
			LoadManager.SaveBinary(asset, fileName, FilePath());
		}
	}
}

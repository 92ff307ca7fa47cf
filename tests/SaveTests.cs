/*
 * Checks that a game survives quitting, a damaged main save, saves from older versions and a save
 * string holding foreign types. A save is a base64 string of a DataAccount and then a GameSave,
 * kept in PlayerPrefs under a normal and a backup key. LoadSave and SaveString take it apart and
 * put it together with BinaryFormatter, so a test can edit an old save before Game.Start(keepSave:
 * true) loads it.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TapTapDig.Host;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class SaveTests
	{
		const string NORMAL = GameSaveManager.PLAYER_PREFS_NORMAL_KEY_NAME;
		const string BACKUP = GameSaveManager.PLAYER_PREFS_BACKUP_KEY_NAME;

		// digs the first layer, then hires the first digger with money the test gives itself
		static void DigAndHireADigger()
		{
			Game.StartPastPrivacyPopup();
			Game.Tap("dirtBlocksClickAreaUiItem", 10);
			Game.Wait(3);
			Game.Data.AwardMoney(20);
			Game.DismissTutorials();
			Game.Tap("tabs[1]");
			Game.DismissTutorials();
			Game.Tap("diggersListPrefab(Clone)/contentContainer/listItemPrefab(Clone)/upgradeButtonUiItem");
			Assert.Equal(1, Game.Data.GetDiggerData(0).level);
		}

		/// <summary>
		/// Fails the test if the string cannot be read; otherwise it returns the save and hands
		/// back the account.
		/// </summary>
		static GameSave LoadSave(string base64, out DataAccount account)
		{
			account = null;
			GameSave save = null;
			Assert.True(GameSaveManager.ExtractSaveDataFromBase64String(base64, ref account, ref save));
			return save;
		}

		static string SaveString(params object[] parts)
		{
			MemoryStream stream = new MemoryStream();
			// Parts are serialized one after another into one stream, so they read back in the
			// same order.
			foreach (object part in parts) new BinaryFormatter().Serialize(stream, part);
			return Convert.ToBase64String(stream.ToArray());
		}

		// an object of a type that no save holds, which notes when it has been made
		[Serializable]
		class NotPartOfASave
		{
			/// <summary>
			/// Static, since the rebuilt instance never reaches the test.
			/// </summary>
			public static bool made;

			/// <summary>
			/// Called once BinaryFormatter has rebuilt the object, so made turns true only if
			/// deserialization got that far.
			/// </summary>
			[OnDeserialized]
			void Made(StreamingContext context) { made = true; }
		}

		[Fact]
		public void QuitThenStartAgainKeepsMoneyDiggerAndDepth()
		{
			DigAndHireADigger();
			double money = Game.Data.curMoney;
			int layerId = Game.Data.activePlanetData.curLayerId;
			Assert.True(layerId > 0);
			// Quit writes the save that the next start reads.
			Commands.Quit();

			Game.Start(keepSave: true);

			Assert.Equal(money, Game.Data.curMoney);
			Assert.Equal(1, Game.Data.GetDiggerData(0).level);
			Assert.Equal(layerId, Game.Data.activePlanetData.curLayerId);
			// No privacy popup, since its acceptance was saved with the rest.
			Assert.False(Game.Shows("acceptButton"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void ADamagedNormalSaveStartsFromTheBackup()
		{
			DigAndHireADigger();
			double money = Game.Data.curMoney;
			Commands.Quit();
			string normal = PlayerPrefs.GetString(NORMAL);
			// Cut to half, the normal save no longer reads. The start falls back to the backup and
			// writes it back as the normal save.
			PlayerPrefs.SetString(NORMAL, normal.Substring(0, normal.Length / 2));
			PlayerPrefs.Save();

			Game.Start(keepSave: true);

			Assert.Equal(money, Game.Data.curMoney);
			Assert.Equal(1, Game.Data.GetDiggerData(0).level);
			Assert.Equal(PlayerPrefs.GetString(BACKUP), PlayerPrefs.GetString(NORMAL));
		}

		[Fact]
		public void AVersion8SaveIsUpdatedToVersion9AndLoads()
		{
			Game.Start();
			Game.Data.AwardMoney(12.6);
			Commands.Quit();

			// take away what version 9 added (UpdateTo9) and mark the save as version 8
			DataAccount account;
			GameSave save = LoadSave(PlayerPrefs.GetString(NORMAL), out account);
			account.saveFileVersion = 8;
			// Each list loses its tail, which the update has to put back; planet 1 is the Moon.
			save.planetData.RemoveAt(1);
			save.statsData.Data.RemoveRange(save.statsData.Data.Count - 4, 4);
			save.achievementData.RemoveAt(save.achievementData.Count - 1);
			save.adRewardData.RemoveRange(save.adRewardData.Count - 5, 5);
			save.lunarUpgradeData = null;
			save.moonstoneDropData = null;
			// Taken from the enum now, to compare with the stats list after the update.
			int numStats = Enum.GetValues(typeof(GameStatType)).Length;
			PlayerPrefs.SetString(NORMAL, SaveString(account, save));
			PlayerPrefs.Save();

			string log = Game.Printed(() => Game.Start(keepSave: true));

			Assert.Contains("GameSaveUpdates - updating from version [8] to version [9]", log);
			Assert.Equal(9, Game.Data.gameSaveVersion);
			// The 12.6 coins given come back as 13.
			Assert.Equal(13, Game.Data.curMoney);
			Assert.False(Game.Data.GetPlanetData(1).isUnlocked);
			Assert.Equal(0, EngineLoop.exceptionCount);
			Commands.Quit();
			// Quitting again saves, so the written save shows version 9 and the restored parts.
			save = LoadSave(PlayerPrefs.GetString(NORMAL), out account);
			Assert.Equal(9, account.saveFileVersion);
			Assert.Equal(numStats, save.statsData.Data.Count);
			Assert.NotNull(save.moonstoneDropData);
			Assert.NotNull(save.lunarUpgradeData);
		}

		// version 1 had 16 ad rewards, all earned with 272 ads; the ads watched beyond those count toward the ones added since
		[Fact]
		public void AVersion1SaveWithManyAdsWatchedIsUpdatedToVersion9AndLoads()
		{
			Game.Start();
			Commands.Quit();
			DataAccount account;
			GameSave save = LoadSave(PlayerPrefs.GetString(NORMAL), out account);
			account.saveFileVersion = 1;
			// RemoveRange takes indices 28 to 32, then the loop takes 26, 24, … 4, twelve more.
			// Going downward keeps each index pointing at the entry meant.
			save.adRewardData.RemoveRange(28, 5);
			for (int i = 26; i >= 4; i -= 2) save.adRewardData.RemoveAt(i);
			int firstNewStat = (int)GameStatType.MILESTONE_PERCENT_TO_LAST_SHOWN;
			save.statsData.Data.RemoveRange(firstNewStat, save.statsData.Data.Count - firstNewStat);
			// 1000 ads, far more than the 272 that earn all of version 1's rewards.
			save.statsData.Data[(int)GameStatType.ADS_WATCHED] = 1000;
			save.achievementData.RemoveRange(save.achievementData.Count - 2, 2);
			save.planetData.RemoveAt(1);
			PlayerPrefs.SetString(NORMAL, SaveString(account, save));
			PlayerPrefs.Save();

			Game.Start(keepSave: true);

			Assert.Equal(0, EngineLoop.exceptionCount);
			Assert.Equal(9, Game.Data.gameSaveVersion);
			// The ads beyond those make rewards 0 to 27 claimable and unlock 28, but not 29.
			for (int i = 0; i < 28; i++) Assert.True(Game.Data.GetAdRewardData(i).availableToClaim);
			Assert.True(Game.Data.GetAdRewardData(28).unlocked);
			Assert.False(Game.Data.GetAdRewardData(29).unlocked);
		}

		// only the game's own save types are made from a save string
		[Fact]
		public void ASaveHoldingAnotherTypeIsRefusedBeforeThatTypeIsMade()
		{
			DataAccount account = null;
			GameSave save = null;
			NotPartOfASave.made = false;
			// Both parts are of the foreign type, where the account and the save should be.
			Assert.False(GameSaveManager.ExtractSaveDataFromBase64String(SaveString(new NotPartOfASave(), new NotPartOfASave()), ref account, ref save));
			// Still false: the string was refused before the object was rebuilt.
			Assert.False(NotPartOfASave.made);
		}
	}
}

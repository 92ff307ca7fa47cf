/*
 * Drives the settings popup through the Game test host and checks both the saved game data and
 * what the screen shows. Most tests begin with OpenSettings, tap named UI items, and wait so that
 * animations and reloads can finish. They then read Game.Screen(), a text dump of labels in the
 * form name: "text". Each test ends by checking that EngineLoop.exceptionCount is still zero, so
 * an exception thrown inside game code fails the test even when every visible result looks right.
 */
using DarkTonic.MasterAudio;
using TapTapDig.Host;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class SettingsTests
	{
		// a fresh game with the privacy popup accepted and the settings popup open
		static void OpenSettings(bool keepSave = false)
		{
			// With keepSave false the run starts without the previous save; with true it loads
			// what the last run saved, which the music test needs to check persistence.
			Game.Start(keepSave);
			Game.Wait(1);
			// Once acceptance is saved, the privacy popup does not show again, so on a keepSave
			// restart there may be nothing to tap; tapping it unconditionally would fail.
			if (Game.Shows("acceptButton")) Game.Tap("acceptButton");
			Game.Tap("settingsButton");
			Game.Wait(1);
		}

		/// <summary>
		/// Read from the stat store on every access, so the value reflects imports and cloud loads
		/// made after it was first used.
		/// </summary>
		static double Taps { get { return Game.Data.ReadStat(GameStatType.TAPS); } }

		[Fact]
		public void MusicOffIsSavedAndSilencesThePlaylistUntilTurnedOn()
		{
			OpenSettings();
			Game.Tap("musicToggleButton");
			Assert.False(Game.Data.musicEnabled);
			// Turning music off silences the playlist right away, not only the saved flag.
			Assert.Equal(0f, MasterAudio.PlaylistMasterVolume);
			// The run ends here, so the off state has to survive through the save that the
			// keepSave start below reloads.
			Commands.Quit();

			OpenSettings(keepSave: true);
			Assert.False(Game.Data.musicEnabled);
			Assert.Equal(0f, MasterAudio.PlaylistMasterVolume);
			Game.Tap("musicToggleButton");
			Assert.True(Game.Data.musicEnabled);
			Assert.True(MasterAudio.PlaylistMasterVolume > 0f);
			// Turning music back on restores the stored musicVolume rather than a fixed level.
			Assert.Equal(Game.Data.musicVolume, MasterAudio.PlaylistMasterVolume);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void LanguageButtonSwitchesTheLabelsWithEnglishWhereALanguageHasNoStrings()
		{
			OpenSettings();
			Game.Tap("changeLanguageButtonUiItem");
			Game.Tap("changeLanguageToFrenchButtonUiItem");
			// The language change is confirmed first, and the wait lets the labels reload in the
			// new language.
			Game.Tap("yesButton");
			Game.Wait(2);
			Assert.Equal(LocLanguageType.French, Game.Data.currentLanguage);
			Assert.Equal("French", L.language);
			Assert.Contains("buyMultipleButtonLabel: \"Acheter x1\"", Game.Screen());

			Game.Tap("settingsButton");
			Game.Tap("changeLanguageButtonUiItem");
			Game.Tap("changeLanguageToGermanButtonUiItem");
			Game.Tap("yesButton");
			Game.Wait(2);
			// German has no string for this label, so the English text shows; the French check
			// above proves that labels do switch when strings exist.
			Assert.Equal("German", L.language);
			Assert.Contains("buyMultipleButtonLabel: \"Buy x1\"", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void NumberFormatToggleShowsLargeNumbersInScientificNotation()
		{
			OpenSettings();
			// By default 1.5e6 reads "1.5 million", and the example value 123456 is shown with
			// grouping separators.
			Game.Data.AwardMoney(1.5e6);
			Game.Wait(1);
			Assert.Contains("moneyLabel: \"1.5 million\"", Game.Screen());
			Assert.Contains("numberFormatExampleLabel: \"Numbers: 123,456\"", Game.Screen());

			Game.Tap("numberFormatButtonUiItem");
			Game.Wait(1);
			Assert.True(Game.Data.useScientificNotation);
			// With scientific notation on, 1.5e6 reads "1.50e6" and 123456 reads "1.23e5", both
			// with two decimals.
			Assert.Contains("moneyLabel: \"1.50e6\"", Game.Screen());
			Assert.Contains("numberFormatExampleLabel: \"Numbers: 1.23e5\"", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void StatsButtonShowsTheStatsAloneWithTheTapsPlayed()
		{
			Game.StartPastPrivacyPopup();
			Game.Wait(1);
			Game.Tap("dirtBlocksClickAreaUiItem", 4);
			Game.Wait(1);
			Game.Tap("settingsButton");
			Game.Tap("statsButtonUiItem");
			string screen = Game.Screen();
			Assert.Contains("headingsLabel: \"Stats\"", screen);
			Assert.Contains("titleLabel: \"General\"", screen);
			Assert.Contains("titleLabel: \"This Big Bang\"", screen);
			Assert.Contains("headingsLabel: \"Taps\\nDamage dealt", screen);
			// Taps comes first in the headings, so the value list starts with the 4 taps made
			// above.
			Assert.Contains("valuesLabel: \"4\\n", screen);
			// The stats view stands alone, so the settings list's own buttons are no longer on
			// screen.
			Assert.DoesNotContain("statsButtonUiItem", screen);
			Assert.DoesNotContain("exportSaveButtonUiItem", screen);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void LicensesListShowsItsEntries()
		{
			OpenSettings();
			Game.Tap("licensesButtonUiItem");
			Assert.Contains("headingsLabel: \"Licenses\"", Game.Screen());
			SettingsLicensesListItem item = Commands.Find("licensesScrollingList/contentContainer/listItemPrefab(Clone)").GetComponent<SettingsLicensesListItem>();
			Assert.Contains("DOTween", item.licensesLabel.text);
			Assert.Contains("Spine", item.licensesLabel.text);
			// An item's height is its label's preferred height plus 40.
			Assert.Equal(item.licensesLabel.preferredHeight + 40, item.GetHeight());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void ImportingAnExportedSaveRestoresIt()
		{
			OpenSettings();
			// Settings is closed before digging so that the taps reach the dirt blocks.
			Game.Tap("closeButton");
			Game.Wait(1);
			Game.Tap("dirtBlocksClickAreaUiItem", 3);
			Game.Wait(1);
			Game.Tap("settingsButton");
			Game.Tap("importExportButtonUiItem");
			Game.Tap("exportSaveButtonUiItem");
			Assert.Contains("messageLabel: \"Your save was copied to the clipboard.\"", Game.Screen());
			// An export begins with '#'; the damaged-string test builds its broken inputs around
			// that shape.
			Assert.StartsWith("#", UniClipboard.GetText());
			Game.Tap("okayButton");
			Game.Wait(1);
			Game.Tap("closeButton", 2);
			Game.Wait(1);
			Game.Tap("dirtBlocksClickAreaUiItem", 5);
			Game.Wait(1);
			// 3 taps before the export plus 5 after gives 8; importing the export should bring
			// this back to 3.
			Assert.Equal(8, Taps);

			Game.Tap("settingsButton");
			Game.Tap("importExportButtonUiItem");
			Game.Tap("importSaveButtonUiItem");
			Game.Tap("yesButton");
			Game.Wait(3);
			Assert.Equal(3, Taps);
			// The dirt area showing again confirms that the game returned to play after the import
			// reload.
			Assert.True(Game.Shows("dirtBlocksClickAreaUiItem"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Theory]
		[InlineData("no hashes")]
		[InlineData("#not base64!#")]
		[InlineData("half")]
		public void ImportingADamagedStringIsRefusedWithTheGamesMessage(string clipboard)
		{
			OpenSettings();
			Game.Tap("importExportButtonUiItem");
			// "half" is the first half of a real export with a closing '#', so it has the right
			// outer shape but a cut-off body.
			if (clipboard == "half")
			{
				Game.Tap("exportSaveButtonUiItem");
				Game.Tap("okayButton");
				Game.Wait(1);
				string export = UniClipboard.GetText();
				clipboard = export.Substring(0, export.Length / 2) + "#";
			}
			UniClipboard.SetText(clipboard);
			Game.Tap("importSaveButtonUiItem");
			Assert.Contains("messageLabel: \"The clipboard does not hold a valid save.\"", Game.Screen());
			// No confirmation is offered, so a damaged string never reaches the import step.
			Assert.False(Game.Shows("yesButton"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void CloudSaveThenCloudLoadRoundTripsTheGame()
		{
			OpenSettings();
			Game.Tap("closeButton");
			Game.Wait(1);
			Game.Tap("dirtBlocksClickAreaUiItem", 3);
			Game.Wait(1);
			Game.Tap("settingsButton");
			Game.Tap("cloudSaveButtonUiItem");
			Game.Tap("cloudGameSaveButtonUiItem");
			Game.Tap("yesButton");
			Assert.Contains("cloudGameStatusLabel: \"Game saved to the cloud.\"", Game.Screen());
			Game.Tap("closeButton", 2);
			Game.Wait(1);
			Game.Tap("dirtBlocksClickAreaUiItem", 5);
			Game.Wait(1);

			Game.Tap("settingsButton");
			Game.Tap("cloudSaveButtonUiItem");
			Game.Tap("cloudGameLoadButtonUiItem");
			// A cloud load asks for confirmation in its own dialog, tapped by full path to pick
			// that dialog's yes button.
			Assert.True(Game.Shows("DialogLoadSaveCloudConfirmation(Clone)"));
			Game.Tap("DialogLoadSaveCloudConfirmation(Clone)/yesButton");
			Game.Wait(3);
			// As with the clipboard import, the 8 taps fall back to the 3 that were saved.
			Assert.Equal(3, Taps);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void CloudSaveNeedsGoogleGamesSignIn()
		{
			OpenSettings();
			Game.Tap("googleGamesButtonUiItem");
			// A new run starts signed in, so this tap signs out.
			Game.Tap("googleGamesSignInOutButtonUiItem");
			Game.Tap("closeButton");
			Game.Tap("cloudSaveButtonUiItem");
			Assert.Contains("messageLabel: \"Sign in to Google Play Games to use cloud saves.\"", Game.Screen());
			// The backend login follows the game sign-in, so it is off here and on again at the
			// check further down.
			Assert.False(PlayFabManager.Instance.loggedIn);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void GoogleGamesButtonsSignInAndShowAchievementsAndLeaderboards()
		{
			OpenSettings();
			Game.Tap("googleGamesButtonUiItem");
			Game.Tap("googleGamesSignInOutButtonUiItem");
			Assert.Contains("googleGamesStatusLabel: \"Not signed in\"", Game.Screen());
			Game.Tap("closeButton");
			Game.Tap("achievementsButtonUiItem");
			Assert.Contains("messageLabel: \"Sign in to Google Play Games to see the achievements.\"", Game.Screen());
			Game.Tap("okayButton");
			Game.Wait(1);

			Game.Tap("googleGamesButtonUiItem");
			Game.Tap("googleGamesSignInOutButtonUiItem");
			Game.Wait(1);
			Assert.Contains("googleGamesStatusLabel: \"Signed in as " + Social.localUser.userName + "\"", Game.Screen());
			Assert.Contains("googleGamesSignInOutButtonLabel: \"Sign out\"", Game.Screen());
			Assert.True(PlayFabManager.Instance.loggedIn);
			Game.Tap("closeButton");
			// Game.Printed captures the log output of the action; here the platform's achievement
			// and leaderboard screens appear only as log lines.
			Assert.Contains("PlayGames: achievements", Game.Printed(() => Game.Tap("achievementsButtonUiItem")));
			Assert.Contains("PlayGames: leaderboards", Game.Printed(() => Game.Tap("leaderboardsButtonUiItem")));
			Assert.False(Game.Shows("DialogMessageOneButton(Clone)"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}

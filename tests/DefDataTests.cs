/*
 * Parses a scratch copy of the shipped spreadsheet XML and checks the lists it fills, then checks
 * how string lookups come out once their callers fill them in. The first test edits the XML,
 * points the current directory and Application.dataPath at a temp project, parses, switches to a
 * comma-decimal locale and caches. It restores all three in a finally block before asserting.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class DefDataTests
	{
		// parse-defs as the host runs it, in a scratch project folder: the shipped defdata.xml in (with an empty cell and a
		// cell that names its column), def_data.bytes out; then the values cached as the game's load does, on a device whose
		// locale writes decimals with a comma
		[Fact]
		public void ParseShippedDefDataFillsTheLists()
		{
			string assets = Application.dataPath;
			string cwd = Directory.GetCurrentDirectory();
			CultureInfo culture = CultureInfo.CurrentCulture;
			string project = Path.Combine(Path.GetTempPath(), "taptapdig-defs-" + Environment.ProcessId);
			string defs = Path.Combine(project, "Assets", "Game", "Defs", "DefData");
			Directory.CreateDirectory(defs);
			Directory.CreateDirectory(Path.Combine(project, "Assets", "Resources", "Defs"));
			string xml = File.ReadAllText(Path.Combine(assets, "Game", "Defs", "DefData", "defdata.xml"));
			// The row's 5, 50 and 1.05 cells become a blank cell, the 50, and a cell placed by
			// ss:Index="5", so one column gets no cell. Assert.Contains first proves the shipped
			// text is still there, since otherwise Replace would change nothing.
			const string DIGGER_1 = "<Cell><Data ss:Type=\"Number\">5</Data></Cell><Cell><Data ss:Type=\"Number\">50</Data></Cell><Cell><Data ss:Type=\"Number\">1.05</Data></Cell><Cell>";
			Assert.Contains(DIGGER_1, xml);
			xml = xml.Replace(DIGGER_1, "<Cell/><Cell><Data ss:Type=\"Number\">50</Data></Cell><Cell ss:Index=\"5\">");
			const string BUILDING_0 = "<Data ss:Type=\"Number\">28</Data></Cell><Cell><Data ss:Type=\"String\">10,10,10</Data></Cell><Cell><Data ss:Type=\"String\">10,20,40</Data></Cell><Cell><Data ss:Type=\"String\">5,10,20</Data></Cell><Cell><Data ss:Type=\"String\">1,2,4<";
			Assert.Contains(BUILDING_0, xml);
			// Dot decimals go into the first building's first and last lists. They come back as
			// 2.5 and 0.5 under de-DE only if reading them ignores the locale's comma.
			xml = xml.Replace(BUILDING_0, BUILDING_0.Replace(">10,10,10<", ">2.5,10,10<").Replace(">1,2,4<", ">0.5,2,4<"));
			File.WriteAllText(Path.Combine(defs, "defdata.xml"), xml);
			// The folder is named by process id and CreateDirectory does not empty it, so a hash
			// file left by an earlier run is removed. File.Delete does nothing when the file is
			// absent.
			File.Delete(Path.Combine(defs, "defdata_md5.txt"));
			GameObject go = new GameObject("DefDataManager");
			// Inactive before the component is added, so under Unity's rules its Awake does not
			// run and the test calls the parse and the caching itself.
			go.SetActive(false);
			DefDataManager manager = go.AddComponent<DefDataManager>();
			try
			{
				Directory.SetCurrentDirectory(project);
				Application.SetDataPath(Path.Combine(project, "Assets"));
				manager.ParseXmlDefData(false);
				// Switched only after the parse, so the comma locale applies to the caching step
				// alone.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				manager.CacheDefValues();
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
				Directory.SetCurrentDirectory(cwd);
				Application.SetDataPath(assets);
				UnityEngine.Object.Destroy(go);
			}
			// Checked before the delete, so a failing assert leaves the folder behind.
			Assert.True(new FileInfo(Path.Combine(project, "Assets", "Resources", "Defs", "def_data.bytes")).Length > 0);
			Directory.Delete(project, true);
			Assert.Equal(Enum.GetValues(typeof(PlayerStatType)).Length, manager.GetPlayerStatTypeDefs().Count);
			Assert.Equal(Enum.GetValues(typeof(GameStatType)).Length, manager.GetGameStatTypeDefs().Count);
			Assert.Equal(10, manager.GetDiggerDefs().Count);
			Assert.Equal(2, manager.GetPlanetDefs().Count);
			// The 50 still lands in baseCost and costMultiplier still reads 1.07, while baseDps
			// and dpsMultiplier read 0.
			Assert.Equal(50.0, manager.GetDiggerDefs()[1].baseCost);
			Assert.Equal(0.0, manager.GetDiggerDefs()[1].baseDps);
			Assert.Equal(0.0, manager.GetDiggerDefs()[1].dpsMultiplier);
			Assert.Equal(1.07, manager.GetDiggerDefs()[1].costMultiplier, 5);
			// Level 1 reads each list's first entry.
			Assert.Equal(0.5f, manager.GetBuildingDef(0).HoursForLevel(1));
			Assert.Equal(2.5, manager.GetBuildingDef(0).EffectForLevel(1));
		}

		[Fact]
		public void StringsReturnPresentKeysAndMarkMissingOnes()
		{
			Assert.Equal("Pickaxe Pete", L.Get("DiggerName_{0}", 1));
			// A key with no text comes back wrapped in # signs.
			Assert.Equal("#DiggerName_99#", L.Get("DiggerName_{0}", 99));
			// texts as their callers fill them in, and none is its own key split into words
			Assert.Equal("To level 12\n+5", L.Get("HeroUpgradeButtonLabelMultipleLevels").Replace("[level]", "12").Replace("[damage]", "5"));
			Assert.Equal("1K coins now: 24 hours of digging", L.Get("CashStoreItemDesc_8").Replace("[quantity]", "24").Replace("[value]", "1K"));
			Assert.Equal("Pending fossils needed for Big Bang: 1", L.Get("ButtonPrestigeLocked").Replace("[num]", "1"));
			Assert.Equal("+5% Pickaxe Pete damage", L.Get("PlayerStatDesc_12").Replace("[value]", "5"));
			// the achievements list's line for the next goal, as AchievementListItem fills it: [bonus] the reward so far, [value] the next one
			Assert.Equal("Reward: +10% on top of +5% damage", L.Get("AchievementReward").Replace("[bonus]", L.Get("PlayerStatDesc_21").Replace("[value]", "5")).Replace("[value]", "10"));
			Assert.Equal("Skip the remaining ads and get this reward now?", L.Get("AdRewardSkipConfirmation"));
			// Keeps only letters and digits, lowercased, so "DiggerName_1" and "Digger name 1"
			// both become "diggername1".
			Func<string, string> letters = text => new string(text.Where(char.IsLetterOrDigit).Select(char.ToLowerInvariant).ToArray());
			// Each line is split at its first '='; a line fails when both sides reduce to the same
			// letters.
			Assert.DoesNotContain(File.ReadLines(Path.Combine(Application.dataPath, "Resources", "Strings", "English.txt")),
				line => line.Contains('=') && letters(line.Remove(line.IndexOf('='))) == letters(line.Substring(line.IndexOf('=') + 1)));
		}
	}
}

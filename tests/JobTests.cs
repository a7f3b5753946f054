/*
 * Each test feeds a script of text commands to Program.run and captures everything written to
 * Console. It splits that text into one string per command, so an assertion indexes its command by
 * position in the script. The printed scene lines give a path and a position, then scale, renderer
 * state, text or colour, and tests match them by substring or regex. Console.SetOut replaces a
 * process-wide writer, so tests must run one at a time or their outputs would mix; the assembly
 * attribute turns parallel runs off.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job, through the scene the example builds, then the rules the jobs rest on.
public class JobTests {
	/// <summary>
	/// Printed form of white, compared against letter and label colours.
	/// </summary>
	const string White = "RGBA(1, 1, 1, 1)";

	/// <summary>Runs the commands on a new scene; element i is what command i printed.</summary>
	static string[] run(params string[] commands) {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Program.run(new StringReader(string.Join("\n", commands)));
		// The pattern matches each line starting "> " and removes it, and Skip(1) drops the text
		// before the first such line; e.g. "> a\nX\n> b\n" splits into "", "X\n", "", leaving
		// ["X\n", ""], so a command that prints nothing yields "".
		return Regex.Split(output.ToString(), "^> .*\n", RegexOptions.Multiline).Skip(1).ToArray();
	}

	/// <summary>
	/// The trailing space keeps a longer sibling name from matching, and Single throws unless
	/// exactly one printed line has this path.
	/// </summary>
	static string line(string shown, string path) => shown.Split('\n').Single(l => l.StartsWith(path + " "));

	/// <summary>
	/// Keeps the Letter lines in printed order and cuts each from "RGBA" onward; a Letter line with
	/// no colour makes IndexOf return -1 and Substring throw.
	/// </summary>
	static string[] letters(string shown) =>
		shown.Split('\n').Where(l => l.Contains("/Letter")).Select(l => l.Substring(l.IndexOf("RGBA"))).ToArray();

	/// <summary>
	/// Letter i is expected to light in colour i, in this order.
	/// </summary>
	static readonly string[] logoColors = { "RGBA(1, 0, 0, 1)", "RGBA(1, 1, 0, 1)", "RGBA(0, 1, 0, 1)", "RGBA(0, 1, 1, 1)", "RGBA(1, 0, 1, 1)" };

	[Fact]
	public void titleLogoLightsLettersOneByOneThenBlinks() {
		// Shows fall at cumulative times 0.3, 0.5, 1.5, 1.7 and 3.2 seconds: first letter lit,
		// second letter lit, all lit, all white, then the cycle restarts at the first letter.
		string[] o = run("wait 0.3", "show Logo", "wait 0.2", "show Logo", "wait 1", "show Logo", "wait 0.2", "show Logo", "wait 1.5", "show Logo");
		Assert.Equal(new[] { logoColors[0], White, White, White, White }, letters(o[1]));
		Assert.Equal(new[] { White, logoColors[1], White, White, White }, letters(o[3]));
		Assert.Equal(logoColors, letters(o[5]));
		Assert.Equal(Enumerable.Repeat(White, 5), letters(o[7]));
		Assert.Equal(new[] { logoColors[0], White, White, White, White }, letters(o[9]));
	}

	[Fact]
	public void lookSwitchesRenderersOnlyWhenWorldStateChanges() {
		// After MeshRenderer#1 is turned off, worldState is set to 1 again, its current value, and
		// o[7] expects Pixel to stay off; the switch back to 0 must still turn Normal on.
		string[] o = run("show Look", "set GameEngine worldState 1", "wait 0.1", "show Look", "set MeshRenderer#1 enabled false",
			"set GameEngine worldState 1", "wait 0.1", "show Look", "set GameEngine worldState 0", "wait 0.1", "show Look");
		Assert.Contains("Normal (0, 0, 0) scale (1, 1, 1) renderer on", o[0]);
		Assert.Contains("Pixel (0, 0, 0) scale (1, 1, 1) renderer off", o[0]);
		Assert.Contains("Normal (0, 0, 0) scale (1, 1, 1) renderer off", o[3]);
		Assert.Contains("Pixel (0, 0, 0) scale (1, 1, 1) renderer on", o[3]);
		Assert.Contains("Pixel (0, 0, 0) scale (1, 1, 1) renderer off", o[7]);
		Assert.Contains("Normal (0, 0, 0) scale (1, 1, 1) renderer on", o[10]);
	}

	[Fact]
	public void coinPopUpShowsTheValueThenGoes() {
		// At 0.2 s only the root line is left with no Panel below it, and by 0.5 s nothing under
		// CoinPopup prints at all.
		string[] o = run("MoneyPanel init 25", "show CoinPopup", "wait 0.2", "show CoinPopup", "wait 0.3", "show CoinPopup");
		Assert.Contains("CoinPopup/Panel/Value (0, 2, 0) scale (1, 1, 1) \"25\"", o[1]);
		Assert.Equal("Scene/CoinPopup (0, 2, 0) scale (1, 1, 1)\n", o[3]);
		Assert.Equal("", o[5]);
	}

	[Fact]
	public void movingObjectBouncesBetweenItsPoints() {
		// Position is sampled at 0.23, 1.23 and 2.23 seconds.
		string[] o = run("wait 0.23", "show Mover", "wait 1", "show Mover", "wait 1", "show Mover");
		Assert.StartsWith("Scene/Mover (-0.48, 0, 0)", o[1]);
		Assert.StartsWith("Scene/Mover (0.52, 0, 0)", o[3]);
		Assert.StartsWith("Scene/Mover (-0.56, 0, 0)", o[5]);
	}

	/// <summary>
	/// A screen counts as shown when its Panel line itself prints; the trailing space leaves out
	/// child lines such as "Panel/Value".
	/// </summary>
	static bool panel(string shown, string screen) => shown.Contains($"Scene/GUI/{screen}/Panel ");

	[Fact]
	public void menusShowAndHideTheirScreens() {
		// Outputs sit at the odd indices, just after each action; showEnd is followed by a
		// 2-second wait before backHome, and o[19] is read after that.
		string[] o = run("GUIController showOptions", "show GUI", "GUIController hideOptions", "show GUI",
			"GUIController showPauseScreen", "show Pause", "GUIController hidePauseScreen", "show Pause",
			"GUIController showHint true", "show GUI", "GUIController showHint false", "show GUI",
			"GUIController showShop", "show Shop", "GUIController hideShop", "show Shop",
			"GUIController showEnd 1 2 false 0", "wait 2", "GUIController backHome", "show GUI", "GUIController positionElements", "show TotalMoney");
		Assert.True(panel(o[1], "Options") && !panel(o[1], "Start"));
		Assert.True(!panel(o[3], "Options") && panel(o[3], "Start"));
		Assert.True(panel(o[5], "Pause") && !panel(o[7], "Pause"));
		Assert.True(panel(o[9], "Hint") && panel(o[9], "Display") && !panel(o[9], "Start"));
		Assert.True(!panel(o[11], "Hint") && panel(o[11], "Display"));
		Assert.True(panel(o[13], "Shop") && !panel(o[15], "Shop"));
		Assert.True(!panel(o[19], "End") && panel(o[19], "Start"));
		Assert.StartsWith("Scene/GUI/TotalMoney (4, 5, 0)", o[21]);
	}

	[Fact]
	public void runDisplayShowsScoreCoinsHintsAndColours() {
		// The second init is command 16, and o[17] expects the score to stay 42 while coins go
		// back to "0" and colours to white. The level message is still shown at 2.4 s and gone by
		// 2.6 s.
		string[] o = run("GUIController init", "GUIController updateScore 42", "GUIController updateInGameCoins 7", "GUIController updateTotalMoney 99",
			"GUIController showController false", "GUIController controllerHidden", "GUIController showController true", "GUIController controllerHidden",
			"GUIController showNewWorldHint true CAVE", "GUIController showNewWorldHint false ICE", "GUIController showSpecialMask GOLD Mask2",
			"GUIController colorSprites 1,0,0,1", "GUIController setSkull 0,0,1,1", "show Display", "show TotalMoney",
			"GUIController hideSideHints", "GUIController init", "show Display",
			"GUIController showLevel CASTLE", "show Message", "wait 2.4", "show Message", "wait 0.2", "show Message");
		// controllerHidden prints the flag as True or False, the opposite of the last
		// showController argument.
		Assert.Equal(new[] { "True\n", "False\n" }, new[] { o[5], o[7] });
		string red = "RGBA(1, 0, 0, 1)";
		Assert.EndsWith("\"42\" " + red, line(o[13], "Scene/GUI/Display/Panel/Score"));
		Assert.EndsWith("\"7\" " + red, line(o[13], "Scene/GUI/Display/Panel/Coins"));
		Assert.EndsWith(red, line(o[13], "Scene/GUI/Display/Panel/PauseButton"));
		Assert.EndsWith(red, line(o[13], "Scene/GUI/Display/Panel/Bar"));
		Assert.EndsWith("RGBA(0, 0, 1, 1)", line(o[13], "Scene/GUI/Display/Panel/Skull"));
		Assert.Contains("LeftHint/Label (-3, 0, 0) scale (1, 1, 1) \"CAVE\"", o[13]);
		Assert.Contains("RightHint/Label (3, 0, 0) scale (1, 1, 1) \"ICE\"", o[13]);
		Assert.Contains("Special/Label (0, 2, 0) scale (1, 1, 1) \"GOLD\"", o[13]);
		Assert.Contains("Special/Pos/Mask2 ", o[13]);
		Assert.Contains("\"99\"", o[14]);
		Assert.EndsWith("\"42\" " + White, line(o[17], "Scene/GUI/Display/Panel/Score"));
		Assert.EndsWith("\"0\" " + White, line(o[17], "Scene/GUI/Display/Panel/Coins"));
		Assert.DoesNotContain("Hint", o[17]);
		Assert.DoesNotContain("Special", o[17]);
		Assert.Contains("\"WELCOME TO THE CASTLE\"", o[19]);
		Assert.Contains("\"WELCOME TO THE CASTLE\"", o[21]);
		Assert.Equal("", o[23]);
	}

	[Fact]
	public void newMaskShowsOneCopyAndKeepsTheLevelMessageAway() {
		// Both show Message outputs are empty because a new-mask display is active, and the second
		// showNewMask replaces Mask2 rather than adding a copy. The mask panel is still there at
		// 1.4 s, and by 1.6 s only the root line prints.
		string[] o = run("GUIController showLevel CASTLE", "GUIController showNewMask 2", "show Message", "GUIController showNewMask 3", "show NewMask",
			"GUIController showLevel CAVE", "show Message", "wait 1.4", "show NewMask", "wait 0.2", "show NewMask");
		Assert.Equal("", o[2]);
		Assert.Contains("NewMask/Panel/Pos/Mask3 (0, 1, 0)", o[4]);
		Assert.DoesNotContain("Mask2", o[4]);
		Assert.Equal("", o[6]);
		Assert.Contains("Pos/Mask3", o[8]);
		Assert.Equal("Scene/GUI/NewMask (0, 0, 0) scale (1, 1, 1)\n", o[10]);
	}

	[Fact]
	public void continueOfferTicksTurnsItsHandAndClosesItself() {
		// Elapsed times at each show are 0.95, 1.05, 1.25, 1.65, 4.15 and 4.35 seconds. The panel
		// appears between the first two and closes between the last two, and the hand has turned
		// by 1.65 s but not by 1.25 s.
		string[] o = run("GUIController showContinue", "wait 0.95", "show Continue", "wait 0.1", "show Continue", "show Sound",
			"wait 0.2", "show Hand", "wait 0.4", "show Hand", "wait 2.5", "show Continue", "wait 0.2", "show Continue");
		Assert.False(panel(o[2], "Continue"));
		Assert.True(panel(o[4], "Continue"));
		Assert.Contains("plays TICKING", o[5]);
		Assert.DoesNotContain("rot", o[7]);
		Assert.Contains("rot 3", o[9]);
		Assert.True(panel(o[11], "Continue"));
		Assert.False(panel(o[13], "Continue"));
	}

	[Fact]
	public void endOfRunUnlocksTheLargestCollectedGroupAndDropsTheRest() {
		// The masks argument is in collection order. Mask 2 has three copies against one each for
		// 3 and 1, and it is the mask left standing at the centre at scale 2 and reported
		// unlocked. The panel is absent right after showEnd and present at 2 s, and the five icons
		// keep the given order at evenly spaced x. At 6.1 s Mask3 and Mask1 have negative y, and
		// by 6.7 s no Mask2 prints; opening the shop clears the exclamation.
		string[] o = run("GUIController showEnd 12 40 true 2,2,3,1,2", "show End", "show ShopExclamation", "wait 2", "show End",
			"wait 4.1", "show Masks", "wait 0.6", "show Masks", "GameEngine isMaskLocked 2", "GUIController showShop", "show ShopExclamation");
		Assert.False(panel(o[1], "End"));
		Assert.Contains("ShopExclamation", o[2]);
		Assert.Contains("Result (0, 3, 0) scale (1, 1, 1) \"12\"", o[4]);
		Assert.Contains("Best (0, 2, 0) scale (1, 1, 1) \"40\"", o[4]);
		Assert.Equal(new[] { "Mask2 (-1.63", "Mask2 (-0.82", "Mask3 (0", "Mask1 (0.82", "Mask2 (1.63" },
			Regex.Matches(o[4], "Mask\\d \\(-?[\\d.]+").Select(m => m.Value));
		Assert.Single(Regex.Matches(o[6], "Masks/Mask2 "));
		Assert.Contains("Masks/Mask2 (0, 1, 0) scale (2, 2, 2)", o[6]);
		Assert.Matches("Masks/Mask3 \\(0, -\\d", o[6]);
		Assert.Matches("Masks/Mask1 \\(0.82, -\\d", o[6]);
		Assert.DoesNotContain("Mask2", o[8]);
		Assert.Equal("False\n", o[9]);
		Assert.Equal("", o[11]);
	}

	[Theory]
	[InlineData("3,3,2,2", "True False", 2)]
	[InlineData("0,0,0,1,1,3", "True False", 5)]
	[InlineData("0,1", "True True", 2)]
	public void unlockKeepsTheFirstLargestGroupOfLockedCollectableMasks(string masks, string locked, int falling) {
		// In each case o[1] is read after 2.1 s for the printed fall count, and o[2] and o[3] for
		// whether masks 2 and 3 stay locked. In "3,3,2,2" the two masks tie at two copies, and
		// mask 3, listed first, is the one unlocked.
		string[] o = run($"GUIController showEnd 1 1 false {masks}", "wait 2.1", "GameEngine isMaskLocked 2", "GameEngine isMaskLocked 3");
		Assert.Contains($"Has to fall: {falling}\n", o[1]);
		Assert.Equal(locked, o[2].Trim() + " " + o[3].Trim());
	}

	/// <summary>
	/// The lookahead splits just before each Entry line so the delimiter stays. Piece n+1 is entry
	/// n together with its child lines, and the last piece runs to the end of the output.
	/// </summary>
	static string entry(string shown, int n) => Regex.Split(shown, "(?=Scene/GUI/Shop/Panel/List/Entry \\()")[n + 1];

	[Fact]
	public void shopListsTheMasksSnapsToAnEntryAndSelects() {
		// A drag followed by 0.5 s shifts the list from x -3 to -6, and the focused entry moves
		// from 0 to 1. It is drawn at full scale, the other at 0.85, and the shop scene switches
		// to match. Two selects leave the current mask id at 1, and handleOnlySelect returns to
		// the Start screen.
		string[] o = run("GUIController showShop", "show Shop", "drag 500 230", "wait 0.5", "show Shop",
			"MaskElement#1 handleSelect", "MaskElement#1 handleSelect", "GameEngine getCurrentMaskId", "show Padlock",
			"MaskElement#1 handleOnlySelect", "show GUI");
		Assert.StartsWith("Scene/GUI/Shop/Panel/List (-3, 0, 0)", line(o[1], "Scene/GUI/Shop/Panel/List"));
		Assert.Contains("List/Entry/Name (0, 1.2, 0) scale (1, 1, 1) \"CLASSIC\"", entry(o[1], 0));
		Assert.Contains("Entry (0, 0, 0) scale (1, 1, 1)", entry(o[1], 0));
		Assert.Contains("Padlock/Open", entry(o[1], 0));
		string knight = entry(o[1], 1);
		Assert.Contains("scale (0.85, 0.85, 1)", knight);
		Assert.Contains("\"KNIGHT\"", knight);
		Assert.Contains("Padlock/Closed", knight);
		Assert.Contains("Locked/Coins (2.5, -1.5, 0) scale (1, 1, 1) \"500\"", knight);
		Assert.Contains("Locked/Score (3.5, -1.5, 0) scale (1, 1, 1) \"100\"", knight);
		Assert.Contains("Entry/Back1", knight);
		Assert.Equal(3, Regex.Matches(knight, "Step/Off").Count);
		Assert.Contains("Scenes/ShopScene0 ", o[1]);
		Assert.StartsWith("Scene/GUI/Shop/Panel/List (-6, 0, 0)", line(o[4], "Scene/GUI/Shop/Panel/List"));
		Assert.Contains("Entry (0, 0, 0) scale (1, 1, 1)", entry(o[4], 1));
		Assert.Contains("scale (0.85, 0.85, 1)", entry(o[4], 0));
		Assert.Contains("Scenes/ShopScene1 ", o[4]);
		Assert.DoesNotContain("ShopScene0", o[4]);
		Assert.Equal("1\n", o[7]);
		Assert.Single(Regex.Matches(o[8], "Padlock/Open"));
		Assert.Contains("Padlock/Open (0.8", o[8]);
		Assert.True(!panel(o[10], "Shop") && panel(o[10], "Start"));
	}

	[Fact]
	public void buyingAndUpgradingTakeCoinsOnlyWhenThereAreEnough() {
		// Selecting entry 2 and waiting a second leaves money at 500 and the list back at x 0. Two
		// upgrades of entry 0 bring 500 down to 200, with the next price shown as 300. With coins
		// set to 1000, the third upgrade brings it to 700 and completes all three steps, and a
		// fourth upgrade leaves 700 unchanged.
		string[] o = run("GUIController showShop", "MaskElement#1 handleSelect", "show TotalMoney", "show Shop",
			"MaskElement#2 handleSelect", "wait 1", "show TotalMoney", "show List",
			"MaskElement#0 handleUpgrade", "MaskElement#0 handleUpgrade", "show TotalMoney", "show Entry",
			"set GameEngine coins 1000", "MaskElement#0 handleUpgrade", "show Entry", "MaskElement#0 handleUpgrade", "show TotalMoney");
		Assert.Contains("\"500\"", o[2]);
		Assert.DoesNotContain("Padlock", entry(o[3], 1));
		Assert.Contains("UpgradePrice", entry(o[3], 1));
		Assert.Contains("\"500\"", o[6]);
		Assert.Matches("^Scene/GUI/Shop/Panel/List \\(-?0, 0, 0\\)", o[7]);
		Assert.Contains("\"200\"", o[10]);
		Assert.Matches("UpgradePrice .*\"300\"", entry(o[11], 0));
		Assert.Equal(2, Regex.Matches(entry(o[11], 0), "Step/On").Count);
		Assert.DoesNotContain("Upgraded", entry(o[11], 0));
		Assert.Equal(3, Regex.Matches(entry(o[14], 0), "Step/On").Count);
		Assert.Contains("Entry/Upgraded", entry(o[14], 0));
		Assert.DoesNotContain("UpgradePrice", entry(o[14], 0));
		Assert.Contains("\"700\"", o[16]);
	}

	[Fact]
	public void coinStoreShowsPricesAndAnswersUnpaid() {
		// The unpaid buy shows the failure message and hides the pack buttons. After showInApps
		// true, hideInApps leaves the shop panel hidden; after showInApps false it shows the panel
		// again. showInAppsReady false removes RemoveAds from the output entirely.
		string[] o = run("show MoreCoins", "show RemoveAds", "GUIController showInApps true", "show Price", "MoreMoneyButton#1 performBuy", "show InApps",
			"GUIController hideInApps", "show Shop", "GUIController showInApps false", "show Buttons", "GUIController hideInApps", "show Shop",
			"GUIController showInAppsReady false", "show RemoveAds");
		Assert.Contains("Start/Panel/MoreCoins", o[0]);
		Assert.Contains("Start/Panel/RemoveAds", o[1]);
		Assert.Equal(new[] { "$0.99", "$2.99", "$4.99" }, Regex.Matches(o[3], "\\$[\\d.]+").Select(m => m.Value));
		Assert.Contains("\"PURCHASE NOT COMPLETED\"", o[5]);
		Assert.DoesNotContain("Buttons", o[5]);
		Assert.Contains("InApps/Panel/Back", o[5]);
		Assert.False(panel(o[7], "Shop"));
		Assert.Contains("Buttons/Pack0", o[9]);
		Assert.True(panel(o[11], "Shop"));
		Assert.Equal("", o[13]);
	}

	[Fact]
	public void aPaidCoinPackIsCredited() {
		// testPays is called on the type, so its setting lives past this test; the finally block
		// turns it back off even when an assertion throws.
		AppStore.testPays(true);
		try {
			string[] o = run("GUIController showInApps false", "MoreMoneyButton#0 performBuy", "show Message", "show TotalMoney");
			Assert.Contains("\"THANK YOU!\"", o[2]);
			Assert.Contains("\"2000\"", o[3]);
		} finally {
			AppStore.testPays(false);
		}
	}

	[Fact]
	public void worldChainsTilesTintsThemByDistanceAndMovesItsPanels() {
		// Fifty ground tiles print, up to z 98, and the mesh colour at z 0, 4 and 98 is checked,
		// with the dust at z 98 using the mesh colour. After hide, Top does not print; 0.2 s after
		// show it still prints nothing, and by 0.4 s Top and Bottom sit at y 8 and -8.
		string[] o = run("World spawnInitialGrounds Left Right", "World checkSpawnGround 3 0,0,0,1 1,1,1,1", "show Grounds",
			"World hide", "show World", "World show", "wait 0.2", "show Top", "wait 0.2", "show World", "wait 1", "show Bird");
		Assert.Equal(50, Regex.Matches(o[2], "Grounds/Ground \\(").Count);
		Assert.Contains("Ground (0, -1, 98)", o[2]);
		Assert.Contains("Ground/Mesh (0, -1, 0) scale (1, 1, 1) renderer on RGBA(0.01, 0.01, 0.01, 1)", o[2]);
		Assert.Contains("Ground/Mesh (0, -1, 4) scale (1, 1, 1) renderer on " + White, o[2]);
		Assert.Contains("Ground/Mesh (0, -1, 98) scale (1, 1, 1) renderer on RGBA(0.11, 0.11, 0.11, 1)", o[2]);
		Assert.Contains("Ground/Dust (0, -0.5, 98) scale (1, 1, 1) particles RGBA(0.11, 0.11, 0.11, 1)", o[2]);
		Assert.DoesNotContain("World/Top (", o[4]);
		Assert.Equal("", o[7]);
		Assert.Contains("World/Top (0, 8, 0)", o[9]);
		Assert.Contains("World/Bottom (0, -8, 0)", o[9]);
		Assert.DoesNotContain("(0, 2, 5)", o[11]);
	}
}

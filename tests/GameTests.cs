using System.Linq;
using Xunit;

public class GameTests
{
	[Fact]
	public void LaunchWipesANewStoreMarksItRestoresAndPlaysTheMenuMusic()
	{
		var game = new Game("Music\t0");
		string output = game.Run();
		Assert.Equal(1, game.Pref("SecureVersion"));
		Assert.Contains("OnInitialized: PASS", output);
		Assert.Equal(0, game.Pref("FirstLaunch"));
		Assert.Contains("music MenuMusic playing", game.Show);

		game = Game.With(("TotalDucksKilled", 500), ("FreeUpgrade", 1));
		Assert.Equal(500, game.Pref("TotalDucksKilled"));
		Assert.Equal(1, game.Pref("Upgrade1"));
	}

	[Fact]
	public void MenusOpenAndBackOrTheBackKeyReturns()
	{
		var game = new Game();
		game.Run("click TitleButton", "click Play");
		Assert.Contains("LevelSelect: PlayLevel0 Armed0 UnlockLevel1 Upgrade1 UnlockLevel2 Upgrade2 LevelSelectBack", game.Show);
		game.Run("click LevelSelectBack", "click Options");
		Assert.Contains("Options: Music Fx Dev OptionsBack", game.Show);
		game.Run("key escape", "click Play", "click PlayLevel0", "key escape");
		Assert.Contains("LevelSelect", game.Show.Select(l => l.Split(':')[0]));
		game.Run("key escape");
		Assert.Contains("MainMenu: Play Options Share", game.Show);
		Assert.Contains("Game is not shown", game.Run("click Game"));
	}

	[Fact]
	public void ShareShowsTheGamesTextAndAddress()
	{
		var game = new Game();
		Assert.Contains("Share sheet: Play Cyclops Duck Hunt in VR! http://www.game.example/", game.Run("click TitleButton", "click Share"));
	}

	[Fact]
	public void OptionsSwitchMusicAndEffectsAndOpenTheDevelopersAddress()
	{
		var game = new Game();
		game.Run("click TitleButton", "click Options", "click Music");
		Assert.Contains("music MenuMusic stopped", game.Show);
		game.Run("click MusicOff");
		Assert.Contains("music MenuMusic playing", game.Show);
		Assert.Contains("Opens http://www.developer.example", game.Run("click Dev"));

		string[] shootInALevel = Game.Start(0).Skip(1).Concat(new[] { "wait 2.5" }).Concat(Game.Shoot).ToArray();
		game.Run("click Fx", "click OptionsBack");
		string output = game.Run(shootInALevel);
		Assert.Contains("meter 0.50", game.Show);
		Assert.DoesNotContain("Plays", output);
		game.Run("key escape", "wait 0.1", "click LevelSelectBack", "click Options", "click FxOff", "click OptionsBack");
		Assert.Contains("Plays Shot", game.Run(shootInALevel));
	}

	[Fact]
	public void LevelStartsInVrAfterPreparingOrRegularAndTheToggleFlipsVr()
	{
		var game = new Game();
		game.Run(Game.Start(0, "VR"));
		Assert.Contains("VrPrepare:", game.Show);
		string output = game.Run("wait 3");
		Assert.Contains("City1:", output);
		Assert.Contains("music Level1Music playing", output);
		Assert.Contains("sky RGBA(0.50, 0.70, 1.00, 1.00)", output);
		Assert.Contains("countdown", output);
		Assert.Contains("vr on", game.Show);
		game.Run("click VrToggle");
		Assert.Contains("vr off", game.Show);
		Assert.Equal(0, game.Call("UnityEngine.PlayerPrefs", "GetInt", "VrEnabled", 1));

		game = new Game();
		game.Run(Game.Start(0));
		Assert.Contains("City1:", game.Show);
		Assert.Contains("vr off", game.Show);
	}

	[Fact]
	public void LookingAtABirdChargesShootsAndKillsItAndAClearedFlockBringsTheNextWave()
	{
		var game = new Game();
		game.Run(Game.Start(0));
		Assert.Contains("Bird(Clone) x2", game.Run("wait 2.5"));
		foreach (dynamic bird in game.Call("UnityEngine.GameObject", "FindGameObjectsWithTag", "Duck"))
		{
			Assert.True(bird.transform.position.z > 0);
		}
		Assert.Contains("charge 0.5", game.Run("look Bird(Clone)", "wait 0.5"));
		string output = game.Run("wait 1.2");
		Assert.Contains("Plays Shot", output);
		Assert.Contains("meter 0.50", output);
		Assert.Contains("Explosion(Clone) x1", output);
		Assert.Contains("- Explosion(Clone)", game.Run("wait 1"));
		game.Run(Game.Shoot);
		Assert.DoesNotContain("Flock(Clone) x1", game.Show);
		Assert.Contains("Bird(Clone) x2", game.Run("wait 1"));
		game.Run("wait 12");
		Assert.DoesNotContain("Bird(Clone) x2", game.Show);
		Assert.Contains("Ducks: 2 / 2", game.Show);
	}

	[Fact]
	public void MouseTurnsTheBodyAndTheHeadWithinTheLimits()
	{
		var game = new Game();
		game.Run(Game.Start(0));
		dynamic head = game.Call("UnityEngine.Camera", "get_main").transform;
		game.Run("mouse 0 0");
		Assert.Equal(0, head.eulerAngles.x, 1);
		game.Run("mouse 600 -1200");
		Assert.Equal(10, head.eulerAngles.y, 1);
		Assert.Equal(20, head.eulerAngles.x, 1);
		game.Run("mouse 0 60000");
		Assert.Equal(280, head.eulerAngles.x, 1);
	}

	[Fact]
	public void AWonLevelUnlocksTheNextAndNextPlaysIt()
	{
		var game = new Game();
		game.Run(Game.Start(0));
		game.Run("wait 2.5");
		string output = game.Run(Game.Shoot.Concat(Game.Shoot).Concat(new[] { "wait 1" }).Concat(Game.Shoot).Concat(Game.Shoot).ToArray());
		Assert.Contains("ResultScreen: Next Home", output);
		Assert.Contains("Ducks: 4 / 2", output);
		Assert.Contains("TotalDucks: 4", output);
		Assert.Equal(1, game.Pref("Level1Unlocked"));
		Assert.Contains("City2:", game.Run("touch Next"));
	}

	[Fact]
	public void ALostVrLevelShowsRetryAndSkipAndRetryRestartsIt()
	{
		var game = new Game();
		game.Run(Game.Start(0, "VR"));
		string output = game.Run("wait 3", "wait 25");
		Assert.Contains("VrResultScreen: VrRetry VrHome VrSkip", output);
		Assert.Contains("VrDucks: 0 / 2", output);
		output = game.Run("look VrRetry", "wait 2");
		Assert.Contains("countdown", output);
		Assert.Contains("- VrResultScreen", output);
		Assert.Contains("Bird(Clone) x2", game.Run("wait 2"));
	}

	[Fact]
	public void WinningTheLastLevelShowsTheWinnerScreenGrantsTheFreeUpgradeAndReturnsHome()
	{
		var game = Game.With(("Level2Unlocked", 1), ("TotalDucksKilled", 499));
		game.Run(Game.Start(2));
		game.Run("wait 2.5");
		game.Run(Game.Shoot);
		game.Run(Game.Shoot);
		game.Run("wait 1", "look Bird(Clone)");
		// A finger held from before the winner screen shows does not hide it.
		string output = "";
		for (int frame = 0; frame < 150; frame++)
		{
			game.Hold();
			output += game.Run("wait 0.01");
		}
		Assert.Contains("WinnerScreen:", game.Show);
		Assert.Contains("Winner: You won!", output);
		Assert.Equal(502, game.Pref("TotalDucksKilled"));
		Assert.Equal(1, game.Pref("Upgrade1"));
		output = game.Run("wait 3");
		Assert.Contains("LevelSelect: PlayLevel0 Arm0 UnlockLevel1 Armed1 PlayLevel2 Upgrade2 LevelSelectBack", output);
		Assert.Contains("music MenuMusic playing", output);
	}

	[Fact]
	public void TheBackKeyInALevelReturnsToTheLevelSelect()
	{
		var game = new Game();
		game.Run(Game.Start(0));
		game.Run("wait 2.5", "key escape", "wait 0.1");
		Assert.Contains("music MenuMusic playing", game.Show);
		Assert.Contains("LevelSelect", game.Show.Select(l => l.Split(':')[0]));
		Assert.DoesNotContain("Flock(Clone) x1", game.Show);
	}

	[Fact]
	public void TheStoreDeclinesUnlessApprovedAndARestoreReplaysApprovedPurchases()
	{
		var game = new Game();
		game.Run("click TitleButton", "click Play");
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'google_level_1'", game.Run("click UnlockLevel1", "wait 0.1"));
		Assert.Contains("UnlockLevel1", game.Show.First(l => l.StartsWith("LevelSelect")));
		Assert.Equal(0, game.Pref("Level1Unlocked"));

		game.Approve();
		game.Run("click UnlockLevel1", "wait 0.1");
		game.Approve();
		game.Run("click Upgrade1", "wait 0.1");
		Assert.Contains("LevelSelect: PlayLevel0 Arm0 PlayLevel1 Armed1 UnlockLevel2 Upgrade2 LevelSelectBack", game.Show);

		game.SetPref("Level1Unlocked", 0);
		game.Restore();
		Assert.Equal(1, game.Pref("Level1Unlocked"));
	}

	[Fact]
	public void ArmingAnOwnedUpgradeMovesTheMarkerAndSetsTheChargeTime()
	{
		var game = Game.With(("Upgrade2", 1));
		game.Run("click TitleButton", "click Play", "click Arm2");
		Assert.Contains("LevelSelect: PlayLevel0 Arm0 UnlockLevel1 Upgrade1 UnlockLevel2 Armed2 LevelSelectBack", game.Show);
		game.Run("click PlayLevel0", "click Regular", "wait 2.5");
		Assert.Contains("Plays Shot", game.Run("look Bird(Clone)", "wait 0.4"));
	}

	[Fact]
	public void SkipIsPaidAndStartsTheNextLevelOnce()
	{
		var game = new Game();
		game.Run(Game.Start(0));
		Assert.Contains("ResultScreen: Retry Home Skip", game.Run("wait 25"));
		game.Run("touch Skip", "wait 0.1");
		Assert.Equal(0, game.Pref("Level1Unlocked"));
		Assert.Contains("ResultScreen: Retry Home Skip", game.Show);

		game.Approve();
		string output = game.Run("touch Skip", "wait 0.1");
		Assert.Equal(1, game.Pref("Level1Unlocked"));
		Assert.Contains("City2:", output);

		game.Run("key escape", "wait 0.1");
		game.Approve();
		game.Run("click UnlockLevel2", "wait 0.1");
		game.Restore();
		game.Run("wait 0.1");
		Assert.Equal(1, game.Pref("Level2Unlocked"));
		Assert.DoesNotContain("City3:", game.Show);
		Assert.DoesNotContain("City2:", game.Show);
	}

	[Fact]
	public void VrResultsShowAfterTheResultsWereHiddenFirst()
	{
		var game = new Game();
		game.Run(Game.Start(0, "VR"));
		game.Run("wait 3", "key escape", "wait 0.1", "click PlayLevel0", "click VR", "wait 3");
		Assert.Contains("VrResultScreen: VrRetry VrHome VrSkip", game.Run("wait 25"));
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

// Level play: the waves file, creeps to the exit, gold, the HUD, the save at a wave's end, winning and losing.
public class LevelTests : LevelTest {
	[Fact]
	public void AGuardOnASlotHoldsTheWavesAndTheLevelIsWon() {
		Level();
		Pick(2, "Musketeer");
		Hud(0.85f);
		Assert.True(RunUntil(() => Score.isLevelWon, 3000), "lives " + Score.lifesLeft);
		// 29 creeps, 20 lives
		Assert.InRange(Score.numEnemiesKilled, 10, 29);
		Reaches("XWinLoseMenu");
	}

	// no guards: the lives run out with creeps left, the second chance is refused, the game is over
	[Fact]
	public void WithoutGuardsTheLivesRunOutAndARefusedSecondChanceEndsTheGame() {
		Level();
		profile.secondChances = 1;
		Hud(0.85f);
		GameObject popup = controller.secondTryPopup;
		Assert.True(RunUntil(() => popup.active, 3000));
		Assert.Equal(0, Score.lifesLeft);
		Assert.Equal(0, Time.timeScale);
		Tap("ButtonCancel");
		Assert.Equal(1, profile.secondChances);
		Assert.True(Score.isLevelCompleted && !Score.isLevelWon);
		Reaches("XWinLoseMenu");
	}

	// waves002 names both spawn zones; only the chosen difficulty's block counts
	[Fact]
	public void EachSpawnZoneGetsTheWavesOfTheChosenDifficulty() {
		Level("Level002", p => p.currentDifficulty = DifficultyLevels.Hard);
		int[] Totals(string zone) => GameObject.Find(zone).GetComponent<SpawnZone>().waves.Select(w => w.NumUnitsTotal).ToArray();
		Assert.Equal(new[] { 8, 8, 8, 9, 10 }, Totals("SpawnZone - 1"));
		Assert.Equal(new[] { 7, 6, 8, 7, 8 }, Totals("SpawnZone - 2"));
		Assert.Equal(79, controller.TotalNumCreepsLeft);
		Assert.Equal(new[] { "Unit-small(Clone)", "Unit-small(Clone)" }, Creeps().Select(c => c.name));
	}

	[Fact]
	public void ACreepAtTheExitCostsALifeAndAKilledOnePaysItsGold() {
		Level();
		Creep first = Creeps().Single();
		Assert.True(RunUntil(() => Score.lifesLeft < 20, 400));
		Assert.Equal(19, Score.lifesLeft);
		Assert.False(first.gameObject.active);
		Assert.Equal("19", controller.lifesLabel.text);

		Creep next = Creeps()[0];
		int gold = controller.gold, left = controller.TotalNumCreepsLeft;
		Hit(next, DamageType.Magic, 1000);
		Assert.Equal(gold + next.unitValue, controller.gold);
		Assert.Equal(1, Score.numEnemiesKilled);
		Assert.Equal((gold + next.unitValue).ToString(), controller.goldLabel.text);
		Assert.Equal((left - 1).ToString(), controller.creepsLabel.text);
	}

	// the autosave at a wave's end; a saved game (SaveGameMaster.saveGameLoaded) goes on from that wave
	[Fact]
	public void AWavesEndSavesTheLevelWhichARestoreTakesUpAtTheNextWave() {
		Level();
		Pick(2, "Musketeer");
		Assert.True(RunUntil(() => controller.activeWave == 1, 1000));
		Assert.Equal(GuardType.Musketeer, Slot(2).savedGuardType);
		Assert.Equal(70, Slot(2).savedInvested);
		int gold = controller.savedGold, lives = Score.lifesLeft;
		Assert.Equal(controller.gold, gold);

		SaveGameMaster.saveGameLoaded = true;
		SaveGameMaster.saveGameNum = SaveGameMaster.instance.autoSaveSlot;
		Player.LoadScene("Level003");
		Player.Frame();
		controller = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
		Assert.Equal(gold, controller.gold);
		Assert.Equal(lives, Score.lifesLeft);
		Assert.Equal(1, controller.activeWave);
		Assert.Equal(GuardType.Musketeer, Slot(2).Guard.GuardType);
		Assert.Equal(29 - 3, controller.TotalNumCreepsLeft);
	}

	// the HUD: Faster doubles the speed (speedStep), Resume goes back, Pause stops the level and shows the pause menu
	[Fact]
	public void TheHudSpeedsUpResumesAndPauses() {
		Level();
		Hud(0.85f);
		Assert.Equal(2, Time.timeScale);
		Hud(0.75f);
		Assert.Equal(1, Time.timeScale);
		Hud(0.95f);
		Assert.Equal(0, Time.timeScale);
		Assert.True(controller.pauseMenu.active);
		Hud(0.85f);
		Assert.Equal(0, Time.timeScale);
	}
}

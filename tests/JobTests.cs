/*
 * Plays each feature of the game through Play's text commands, checking both the view text each
 * command returns and the scene's state: units, tile colours and the managers' counters. The Play
 * constructor loads a fresh scene for every test. Most tests start on the Soldier's turn through
 * Battle, and several place the Soldier beside an Enemy through Approach. Views are matched by
 * substrings, so the order of lines they hold is checked too, such as the turn-order icons ending
 * right before [Move].
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job of the design, played through the start's commands.</summary>
public class JobTests : Play
{
    /// <summary>
    /// Runs once per advance command, so a left click and an "mclick" must both end the narrative
    /// the same way.
    /// </summary>
    [Theory]
    [InlineData("click")]
    [InlineData("mclick")]
    public void Start_PlayShowsTheNarrativeAndAClickStartsTheBattle(string advance)
    {
        var narrative = Do("press Play");
        Assert.Contains("Line 1: Smoke over the valley.", narrative);
        Assert.Contains("Prompt: Click To Advance...", narrative);

        var battle = Do(advance);
        Assert.DoesNotContain("Line 1:", battle);
        Assert.Equal("Soldier", UnitAt(0, 0).unitClassData.name);
        Assert.Equal("Enemy", UnitAt(5, 4).unitClassData.name);
        Assert.Same(UnitAt(0, 0), Game.currentUnit);
        // The four icons run straight into the Move button, so the turn order holds exactly these
        // units, the acting Soldier first.
        Assert.Contains("Icon: Soldier\nIcon: Doctor\nIcon: Enemy\nIcon: Enemy\n[Move]", battle);
    }

    [Fact]
    public void TurnOrder_HighestInitiativeFirstAndTheRoundWraps()
    {
        Battle();
        Assert.Equal(new[] { "Soldier", "Doctor", "Enemy", "Enemy" }, Game.units.Select(u => u.unitClassData.name));
        // After the Soldier waits, the order rotates: the Doctor leads and the Soldier moves to
        // the end.
        Assert.Contains("Icon: Doctor\nIcon: Enemy\nIcon: Enemy\nIcon: Soldier\n", Do("press Wait"));
        // The Doctor's wait lets both Enemies act on their own, and the round wraps back to the
        // Soldier; after that one full round the counter reads 2.
        var view = Do("press Wait");
        Assert.Same(Named("Soldier"), Game.currentUnit);
        Assert.Equal(2, PlayerManger.Instance.totalCycles);
        Assert.Contains("Cycles: 2", view);
    }

    [Fact]
    public void Move_ShowsTheRangeDrawsTheArrowAndWalks()
    {
        Battle();
        Do("press Move");
        // Yellow marks the mover's tile and blue its reach. (3,0) is reachable and (4,0) is not,
        // so along that row the reach ends after three steps.
        Assert.Equal(Color.yellow, ColorAt(0, 0));
        Assert.Equal(Color.blue, ColorAt(3, 0));
        Assert.Equal(Color.white, ColorAt(4, 0));
        Assert.Contains("Arrow: 0,0 > 1,0 > 1,1 > 2,1", Do("hover 2 1"));

        // Walking frees the start tile, greys Move for the rest of the turn and takes the blue
        // range off the board.
        var view = Do("click 2 1");
        Assert.Same(Named("Soldier"), UnitAt(2, 1));
        Assert.False(Tile(0, 0).isOccupied);
        Assert.Contains("[Move] greyed", view);
        Assert.Equal(Color.white, ColorAt(1, 0));
    }

    [Theory]
    [InlineData("click 5 4")]
    [InlineData("rclick")]
    public void Move_AClickOutsideTheRangeOrARightClickCancels(string cancel)
    {
        Battle();
        // (5,4) holds an Enemy outside the Soldier's reach, so clicking it cancels like a right
        // click. "[Move]" followed directly by a newline shows that Move was not greyed.
        var view = Do("press Move", cancel);
        Assert.Same(Named("Soldier"), UnitAt(0, 0));
        Assert.Equal(Color.white, ColorAt(1, 0));
        Assert.Contains("[Move]\n", view);
    }

    [Fact]
    public void Attack_MarksFoesRedDealsTheAttackAndKills()
    {
        // At the start no foe is in reach, so the greyed Attack and Skills buttons are checked on
        // Battle's own view.
        Assert.Contains("[Attack] greyed\n[Skills] greyed", Battle());
        Approach();
        Do("press Attack");
        Assert.Equal(Color.red, ColorAt(3, 1));
        var enemy = UnitAt(3, 1);
        Do("click 3 1");
        // The expected health spells out the Enemy's full 16 less one hit of 8.
        Assert.Equal(16 - 8, enemy.currentHealth);

        // A second hit of 8 empties the remaining 8. The dead Enemy then frees its tile, and an
        // empty command refreshes the view so its health line can be checked gone.
        Do("press Wait", "press Attack", "click 3 1");
        Assert.False(enemy.IsAlive);
        Assert.False(Tile(3, 1).isOccupied);
        Assert.DoesNotContain("Enemy enemy 0/16", Do(""));
    }

    [Fact]
    public void Heal_TheDoctorHealsTwiceItsAttack()
    {
        Battle();
        Approach();
        Do("press Wait", "press Wait", "press Wait");
        var soldier = Named("Soldier");
        // The Enemy at (3,1) has hit the Soldier twice for 6, once in Approach and once in the
        // round the three waits run through.
        Assert.Equal(30 - 6 - 6, soldier.currentHealth);
        Do("press Move", "click 1 1", "press Skills");
        Assert.Equal(Color.green, ColorAt(2, 1));
        Do("click 2 1");
        // From 18, a heal of 10 gives 28, which is twice a Doctor attack of 5.
        Assert.Contains("Currently, 28 / 30 HP", log.ToString());
    }

    [Fact]
    public void Wait_EndsTheUnitsAction()
    {
        Battle();
        var view = Do("press Wait");
        Assert.Same(Named("Doctor"), Game.currentUnit);
        Assert.Contains("Name: Doctor", view);
        // The Soldier's sprite is back to white once its turn has passed.
        Assert.Equal(Color.white, Named("Soldier").sprite.color);
    }

    [Fact]
    public void Brave_SpendsThePoolForExtraActions()
    {
        Battle();
        Do("press Brave", "press +", "press +", "press -", "press +", "rclick");
        Assert.Equal(1, Named("Soldier").braveNum);
        // Confirming spends the chosen 1 from the pool, leaving 2, and greys Brave for the rest of
        // the turn.
        var view = Do("press Confirm");
        Assert.Equal(2, PlayerManger.Instance.braveResource);
        Assert.Contains("[Brave] greyed", view);

        // With one brave, the first Wait gives the Soldier another action and the second passes
        // the turn to the Doctor.
        Do("press Wait");
        Assert.Same(Named("Soldier"), Game.currentUnit);
        Do("press Wait");
        Assert.Same(Named("Doctor"), Game.currentUnit);
    }

    [Fact]
    public void Rewind_PutsEveryUnitBackToTheRoundsStartForAPoint()
    {
        Battle();
        Approach();
        // The round began after the Enemy's hit, so rewinding restores the Soldier at (2,1) with
        // 30 - 6 = 24 health.
        var view = Do("press Rewind");
        Assert.Equal("Soldier", UnitAt(2, 1).unitClassData.name);
        Assert.Equal(24, Named("Soldier").currentHealth);
        Do("press Move", "click 1 2", "press Wait", "press Move", "click 0 2");
        Do("press Rewind");
        // Both units return to where this round began, and the two rewinds cost a point each: 3 -
        // 2 = 1.
        Assert.Same(Named("Soldier"), UnitAt(2, 1));
        Assert.Same(Named("Doctor"), UnitAt(0, 1));
        Assert.Equal(1, PlayerManger.Instance.braveResource);
        Assert.Contains("Brave Pool: 1", Do(""));
    }

    [Fact]
    public void HoverPreview_ShowsAUnitsRangeAndInfoButNotFromTheUI()
    {
        Battle();
        // Hovering the Enemy at (4,2) previews its reach: (4,0), two steps away, is in it, while
        // (5,0) is not.
        var view = Do("hover 4 2");
        Assert.Equal(Color.yellow, ColorAt(4, 2));
        Assert.Equal(Color.blue, ColorAt(4, 0));
        Assert.Equal(Color.white, ColorAt(5, 0));
        Assert.Contains("Unit: Enemy\nHealth: 16 / 16", view);

        // With the pointer on a button, the board preview and the unit panel are both cleared.
        view = Do("hover Move");
        Assert.Equal(Color.white, ColorAt(4, 0));
        Assert.DoesNotContain("Unit: Enemy", view);
    }

    [Fact]
    public void Hud_ShowsTheActingUnitThePoolAndTheCycles()
    {
        Battle();
        var view = Approach();
        // 0.80 is the Soldier's 24 of 30 health after the Enemy's hit of 6; one round has passed,
        // and the pool is still full at 3.
        Assert.Contains("Name: Soldier\nHP: 0.80\nHP Bar: green\nCycles: 2\nBrave Pool: 3", view);
        view = Do("press Wait");
        Assert.Contains("Name: Doctor\nHP: 1.00", view);
    }

    [Fact]
    public void EnemyTurn_MovesTowardAPlayerUnitAttacksAndPasses()
    {
        Battle();
        Approach();
        // One Enemy came beside the Soldier and hit it for 6, the other stopped at (4,3), and the
        // turn came back to the Soldier.
        Assert.Equal("Enemy", UnitAt(3, 1).unitClassData.name);
        Assert.Equal(30 - 6, Named("Soldier").currentHealth);
        Assert.Equal("Enemy", UnitAt(4, 3).unitClassData.name);
        Assert.Same(Named("Soldier"), Game.currentUnit);
    }

    [Fact]
    public void LevelEnd_NextLevelsNarrativeThenBattleThenThePostGameBackToTheMenu()
    {
        Battle();
        foreach (var enemy in Game.units.Where(u => u.isEnemy).ToList()) Kill(enemy);
        // An empty command lets the frames run, so the level's end and the next narrative appear.
        var view = Do("");
        Assert.Contains("Line 1: Their leader waits at the old mill.", view);
        Do("click");
        // Level index 1 is the second level, whose battle includes a living BossEnemy.
        Assert.Equal(1, LevelManager.Instance.currentLevel);
        Assert.Contains(Game.units, u => u.unitClassData.name == "BossEnemy" && u.IsAlive);

        foreach (var enemy in Game.units.Where(u => u.isEnemy).ToList()) Kill(enemy);
        view = Do("");
        // Clearing the last level shows a FIN narrative, and its click returns to the menu;
        // pressing Play again starts over at level 1's narrative.
        Assert.Contains("Line 3: FIN", view);
        Assert.Contains("Prompt: FIN", view);
        view = Do("click");
        Assert.Contains("[Play]", view);
        Assert.DoesNotContain("FIN", view);
        Assert.Contains("Line 1: Smoke over the valley.", Do("press Play"));
    }

    [Fact]
    public void GameOver_TheLastPlayerUnitFallsBackToTheMainMenu()
    {
        Battle();
        Kill(Named("Doctor"));
        // With the Soldier still standing, the battle goes on and the menu does not appear.
        Assert.DoesNotContain("[Play]", Do(""));
        var view = Kill(Named("Soldier"));
        Assert.Contains("[Play]", view);
        // A defeat resets the level index to 0, so Play restarts from the first narrative.
        Assert.Equal(0, LevelManager.Instance.currentLevel);
        Assert.Contains("Line 1: Smoke over the valley.", Do("press Play"));
    }

    [Fact]
    public void Music_FadesInWithTheNarrativeAndOutWhenTheBattleStarts()
    {
        var music = MusicManager.Instance.audioSource;
        // The narrative theme is at full volume by the time the narrative shows; advancing into
        // the battle leaves the source stopped at 0.
        Assert.Contains("Music: Narrative Theme, volume 1.00", Do("press Play"));
        Do("click");
        Assert.False(music.isPlaying);
        Assert.Equal(0f, music.volume);
    }
}

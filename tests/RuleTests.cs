/*
 * Checks the limits the jobs rest on: what the shop, portals, zone exits and quest-giver refuse,
 * and how poison, dashing and enemy attacks change the health bar over time.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void TheShopRefusesWithoutCoinsLocksTheUpgradeUntilTheDashAndSellsHealAgain()
    {
        // With no coins the first item stays unbought, and item 3 stays locked until the dash is
        // bought.
        Walk(0, -1, 0.8f);
        Do("press E", "button Buy0");
        Assert.False(Player.canUseGun3);
        Assert.Equal("Купить", Text("Buy0Text"));
        Assert.Equal("Закрыто", Text("Buy3Text"));

        // 170 coins cover the dash, its upgrade and two heals, leaving "0"; the heal button stays
        // buyable.
        Player.CoinState(170);
        Do("button Buy3");
        Assert.Equal(0, Player.dashLvL);
        Do("button Buy2");
        Assert.Equal(1, Player.dashLvL);
        Assert.Equal("Купить", Text("Buy3Text"));
        Assert.True(Shown("Price3"));
        Do("button Buy3", "button Buy4", "button Buy4");
        Assert.Equal(2, Player.dashLvL);
        Assert.Equal("0", Text("Coins"));
        Assert.Equal("Купить", Text("Buy4Text"));
        Assert.True(Scene.Buttons["Buy4"].interactable);
    }

    [Fact]
    public void APortalRefusesBelowItsKeyLevelOrOutOfReach()
    {
        // Without the key, Return at the portal leaves the player at x ≈ 9; with it, x ≈ 7 is out
        // of reach.
        Walk(1, 0, 1.8f);
        Do("press Return", "wait 3.5");
        Assert.Equal(9f, Position.x, 1);
        Player.keyLvL = 1;
        Walk(-1, 0, 0.4f);
        Do("press Return", "wait 3.5");
        Assert.Equal(7f, Position.x, 1);
        Assert.False(Scene.Spawners[0].gameObject.activeSelf);
    }

    [Fact]
    public void AZoneExitRefusesWhileAWaveSpawnsOrAnEnemyLives()
    {
        EnterZone(1);
        Walk(0, -1, 1);
        // Return is refused while the wave spawns and while enemies live; input stays free and the
        // player stays near x = 100.
        Do("button CallWave", "press Return");
        Assert.False(Player.InputBlock);
        Do("wait 1.5", "press Return");
        Assert.False(Player.InputBlock);
        Do("wait 3.5");
        Assert.Equal(100f, Position.x, 1);
    }

    [Fact]
    public void BatPoisonTicksEveryTwoSecondsThreeTimes()
    {
        // Three poison ticks land at 2, 4 and 6 s, 0.2 each, leaving 0.4 and a zero counter.
        Object.Instantiate(Scene.BatBullet, Player.transform.position, Quaternion.identity);
        Do("wait 0.1");
        Assert.Equal(3, Player.cntPoisonDamage);
        Do("wait 1.8");
        Assert.Equal(1f, Health);
        Do("wait 0.2");
        Assert.Equal(0.8f, Health, 3);
        Do("wait 4");
        Assert.Equal(0.4f, Health, 3);
        Do("wait 4");
        Assert.Equal(0.4f, Health, 3);
        Assert.Equal(0, Player.cntPoisonDamage);
    }

    [Fact]
    public void DashingWardsOffHitsOnlyAtLevelTwo()
    {
        // A level-1 dash stops no hit; a level-2 dash stops the one-argument hit but not the
        // two-argument one, and 0.3 s later hits land again.
        Player.UpdDashLvL();
        Do("wait 2.1", "hold 1 0", "press LeftShift");
        Player.TakeDamage(1);
        Assert.Equal(0.8f, Health, 3);
        Do("wait 2.2", "press LeftShift");
        Player.UpdDashLvL();
        Player.TakeDamage(1);
        Assert.Equal(0.8f, Health, 3);
        Player.TakeDamage(1, 1);
        Assert.Equal(0.6f, Health, 3);
        Do("wait 0.3");
        Player.TakeDamage(1);
        Assert.Equal(0.4f, Health, 3);
    }

    [Fact]
    public void TheQuestGiverRewardsEachStageOnceAndWaitsForTheNext()
    {
        // Talking after a finished stage gives the waiting line and no second key; each
        // AdvanceStage opens lines whose end adds one key level.
        var npc = NPCDialogue.Instance;
        TalkThrough();
        Do("press E", "wait 2");
        Assert.Equal(npc.waitingLine, Text("DialogueText"));
        Do("press Space");
        TalkThrough();
        Assert.Equal(1, Player.keyLvL);

        npc.AdvanceStage();
        Do("press E", "wait 2");
        Assert.Equal(npc.stage2Lines[0], Text("DialogueText"));
        Do("press Escape");
        TalkThrough();
        Assert.Equal(2, Player.keyLvL);
        npc.AdvanceStage();
        TalkThrough();
        npc.AdvanceStage();
        Do("press E", "wait 3");
        Assert.StartsWith("Ты убил всех монстров", Text("DialogueText"));
        Do("press Space");
        Assert.Equal(4, Player.keyLvL);
    }

    [Fact]
    public void ShootersAndBatsFireAtThePlayer()
    {
        EnterZone(2);
        Do("button CallWave");
        // Steps about one frame at a time until a shooter's bullet and a bat's bullet both exist.
        for (int frame = 0; frame < 600 && !(Shown("EnemyBullet(Clone)") && Shown("BatBullet(Clone)")); frame++)
        {
            Do("wait 0.0167");
        }
        var bullet = GameObject.Find("EnemyBullet(Clone)").transform;
        Assert.True(Shown("BatBullet(Clone)"));
        float distance = Vector2.Distance(bullet.position, Position);
        Do("wait 0.1");
        Assert.True(Vector2.Distance(bullet.position, Position) < distance);
    }

    [Fact]
    public void BoomDemonsExplodeOnThePlayerAndDie()
    {
        EnterZone(3);
        Do("button CallWave");
        float before = Health;
        // before keeps the health from the frame before the blast appears, so the drop checked is
        // the explosion's.
        for (int frame = 0; frame < 600 && !Shown("BoomEffect(Clone)"); frame++)
        {
            before = Health;
            Do("wait 0.0167");
        }
        Assert.Contains("[sound] BoomEnemy_attack", Output.ToString());
        Assert.True(Health < before);
        Do("wait 0.5");
        Assert.False(Player.IsDead);
    }
}

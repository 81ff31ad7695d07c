/*
 * Each test gets a fresh Session and drives the game through GameTest's command strings, then
 * reads the result from UI texts, shown objects, tags, sound lines written to the console and the
 * health bar's 0 to 1 value. Zones are reached through TalkThrough, Walk or EnterZone, and waits
 * are game seconds, so walked distances follow from a speed of about five units a second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of the game.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void StartShowsAFullHealthBarNoCoinsNoGunAndCountsPlayTime()
    {
        Do("wait 2");
        Assert.Equal(1f, Health);
        Assert.Equal("0", Text("Coins"));
        Assert.All(Scene.Guns, gun => Assert.False(gun.activeSelf));
        // Play time counts whole seconds, so two waited seconds read as "2".
        Assert.Equal("2", Text("PlayTime"));
    }

    [Fact]
    public void WalkingMovesAtSpeedTurnsTheSpriteAndTheCameraFollows()
    {
        // One second of up-left input must take the player 4.6 to 5.1 units from the origin.
        Do("hold -1 1", "wait 1");
        Assert.InRange(Position.magnitude, 4.6f, 5.1f);
        Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(Player.GetComponent<Animator>().GetBool("Run"));
        Assert.Contains("[sound] step", Output.ToString());
        // Moving left pulls the camera past x = -1, so it follows the player.
        Assert.True(Camera.main.transform.position.x < -1);
        // A short tap to the right turns the sprite back, and releasing the input stops the run
        // animation.
        Do("hold 1 0", "wait 0.1", "hold 0 0", "wait 0.1");
        Assert.False(Player.GetComponent<SpriteRenderer>().flipX);
        Assert.False(Player.GetComponent<Animator>().GetBool("Run"));
    }

    [Fact]
    public void TheQuestGiverTypesItsLinesAndTheFirstStageGivesAKeyAndThePistol()
    {
        var npc = NPCDialogue.Instance;
        // After 0.1 s the dialogue text is only a prefix of the first line, so lines type out over
        // time while input stays blocked.
        Do("press E", "wait 0.1");
        Assert.True(Player.InputBlock);
        Assert.StartsWith(Text("DialogueText"), npc.stage1Lines[0]);
        Assert.NotEqual(npc.stage1Lines[0], Text("DialogueText"));
        // Space moves on to the next line, and two more seconds let it type out in full.
        Do("wait 1", "press Space", "wait 2");
        Assert.Equal(npc.stage1Lines[1], Text("DialogueText"));
        // Escape ends the talk early and gives no key.
        Do("press Escape");
        Assert.False(Player.InputBlock);
        Assert.False(Shown("DialoguePanel"));
        Assert.Equal(0, Player.keyLvL);

        // Going through every line of stage one grants key level 1 and the pistol, then frees
        // input.
        TalkThrough();
        Assert.Equal(1, Player.keyLvL);
        Assert.True(Player.canUseGun2);
        Assert.False(Player.InputBlock);
    }

    [Fact]
    public void HintsShowInRangeHideOnTheirKeyAndPortalHintsWaitForTheKey()
    {
        // Half a second down brings up the shop hint, but E there only hides it without opening
        // the shop; leaving and coming back shows it again.
        Walk(0, -1, 0.5f);
        Assert.True(Shown("ShopHint"));
        Do("press E");
        Assert.False(Shown("ShopHint"));
        Assert.False(Shown("ShopPanel"));
        Walk(0, 1, 0.5f);
        Walk(0, -1, 0.5f);
        Assert.True(Shown("ShopHint"));

        // Walking right out of range hides the shop hint, and the first portal's hint appears one
        // frame after the key level reaches 1.
        Walk(1, 0, 1.6f);
        Assert.False(Shown("ShopHint"));
        Assert.False(Shown("PortalHint1"));
        Player.keyLvL = 1;
        Do("wait 0.1");
        Assert.True(Shown("PortalHint1"));
    }

    [Fact]
    public void TheShopPausesTheGameAndSellsItems()
    {
        // From 200 coins, item 0 (the third gun) costs 100; an open shop also pauses time, blocks
        // input and locks gun switching.
        Player.CoinState(200);
        Walk(0, -1, 0.8f);
        Do("press E");
        Assert.True(Shown("ShopPanel"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Player.InputBlock);
        Assert.False(Player.canChangeGun);

        Do("button Buy0");
        Assert.True(Player.canUseGun3);
        Assert.Equal("100", Text("Coins"));
        // A bought item shows the bought label, disables its button and hides its price.
        Assert.Equal("Куплено", Text("Buy0Text"));
        Assert.False(Scene.Buttons["Buy0"].interactable);
        Assert.False(Shown("Price0"));

        // Escape closes the shop and brings back time scale 1 and free input.
        Do("press Escape");
        Assert.False(Shown("ShopPanel"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Player.InputBlock);
    }

    [Fact]
    public void APortalTakesThePlayerIntoItsZone()
    {
        // The coins held on entering a zone become the checkpoint: 40 in, saveCoins 40.
        Player.CoinState(40);
        TalkThrough();
        Walk(1, 0, 1.8f);
        // 3.5 seconds cover the portal transition; afterwards player and camera sit at (100, 0)
        // and zone 1's spawner is active.
        Do("press Return", "wait 3.5");
        Assert.Equal(new Vector2(100, 0), Position);
        Assert.Equal(new Vector2(100, 0), (Vector2)Camera.main.transform.position);
        Assert.True(Scene.Spawners[0].gameObject.activeSelf);
        Assert.Equal("Call wave 1", Text("CallWaveText"));
        Assert.True(Player.canChangeGun);
        Assert.Equal(40, Player.saveCoins);
        Assert.False(Player.InputBlock);
    }

    [Fact]
    public void OnlyAnOwnedSelectedGunIsShown()
    {
        // A slot shows its gun only when owned: Alpha3 without gun 3 keeps the pistol up, and
        // Alpha0 puts every gun away.
        Player.AddGun(2);
        Do("press Alpha2");
        Assert.True(Scene.Guns[1].activeSelf);
        Do("press Alpha3");
        Assert.True(Scene.Guns[1].activeSelf);
        Assert.False(Scene.Guns[2].activeSelf);
        Player.AddGun(3);
        Do("press Alpha3");
        Assert.False(Scene.Guns[1].activeSelf);
        Assert.True(Scene.Guns[2].activeSelf);
        Do("press Alpha0");
        Assert.All(Scene.Guns, gun => Assert.False(gun.activeSelf));
    }

    [Fact]
    public void GunsTurnToTheMouseAndFireBulletsThatStopAtWalls()
    {
        // The player stands at x = 100, so aiming at (90, 0) points left and flips the gun sprite
        // vertically.
        EnterZone(1);
        var pistol = Scene.Guns[1].GetComponent<Weapon>();
        Do("aim 90 0", "wait 0.3");
        Assert.True(Scene.Guns[1].transform.Find("weaponSprite").GetComponent<SpriteRenderer>().flipY);
        // Two clicks with no wait between fire one bullet, and ForceShoot also waits out the
        // cooldown until ResetCooldown clears it.
        Do("click", "click");
        Assert.Single(Tagged("Bullet"));
        Assert.True(pistol.muzzleFlashRenderer.enabled);
        pistol.ForceShoot();
        Assert.Single(Tagged("Bullet"));
        pistol.ResetCooldown();
        pistol.ForceShoot();
        // After 0.1 s both bullets fly left between x = 96 and 99 with the flash off; 0.6 s later
        // they have stopped at a wall and are gone.
        Do("wait 0.1");
        Assert.Equal(2, Tagged("Bullet").Length);
        Assert.All(Tagged("Bullet"), bullet => Assert.InRange(bullet.transform.position.x, 96f, 99f));
        Assert.False(pistol.muzzleFlashRenderer.enabled);
        Do("wait 0.6");
        Assert.Empty(Tagged("Bullet"));

        Player.AddGun(3);
        // The third gun fires five bullets per click.
        Do("press Alpha3", "wait 0.3", "click");
        Assert.Equal(5, Tagged("Bullet").Length);
        Assert.True(Scene.Guns[2].transform.Find("weaponSprite").GetComponent<SpriteRenderer>().flipY);
    }

    [Fact]
    public void CallingAWaveSpawnsItsEnemiesAfterTheDelayAndCountsThem()
    {
        EnterZone(1);
        // The call button hides and the wave label shows at once; wave 1's two enemies appear
        // between 0.9 and 1.4 seconds later.
        Do("button CallWave");
        Assert.False(Shown("CallWave"));
        Assert.Equal("Волна 1", Text("WaveText"));
        Do("wait 0.9");
        Assert.Empty(Tagged("Enemy"));
        Do("wait 0.5");
        Assert.Equal(2, Tagged("Enemy").Length);
        Assert.Equal("Врагов 2", Text("EnemyCounter"));
    }

    [Fact]
    public void MeleeDemonsCloseInAndHitThePlayer()
    {
        EnterZone(1);
        // Six seconds let wave 1's melee demons reach the player, hit and stay within 3 units.
        Do("button CallWave", "wait 6");
        Assert.True(Health < 1);
        Assert.Contains("[sound] MeleeEnemy_attack", Output.ToString());
        Assert.All(Tagged("Enemy"), enemy => Assert.InRange(Vector2.Distance(enemy.transform.position, Position), 0f, 3f));
    }

    [Fact]
    public void KilledEnemiesFadeOutPayTheirCoinsAndTheLastWaveAdvancesTheQuest()
    {
        EnterZone(1);
        var spawner = Scene.Spawners[0];
        // The first wave's second demon comes after the first one is killed.
        spawner.Set("waves", new[] { new WaveSpawner.Wave { countEnemies = new[] { 2, 0, 0, 0 }, timeBetweenSpawns = 3 },
            new WaveSpawner.Wave { countEnemies = new[] { 3, 0, 0, 0 }, timeBetweenSpawns = 0.2f } });
        // Two demons at 30 coins each give "60", and the quest stage stays at 1 until the last
        // wave.
        FightWave(spawner);
        Assert.Empty(Tagged("Enemy"));
        Assert.Equal("60", Text("Coins"));
        Assert.False(Shown("EnemyCounter"));
        Assert.Equal("Call wave 2", Text("CallWaveText"));
        Assert.Equal(1, NPCDialogue.Instance.dialogueStage);

        // Wave 2's three demons add 90, giving 150; clearing the last wave shows the clear text
        // and sets dialogue stage 2.
        FightWave(spawner);
        Assert.Equal("150", Text("Coins"));
        Assert.True(Shown("ClearText"));
        Assert.False(Shown("CallWave"));
        Assert.Equal(2, NPCDialogue.Instance.dialogueStage);
    }

    [Fact]
    public void ACactusHurtsThePlayerOnEntryAndAtItsIntervalWhileInside()
    {
        // Entering the cactus 0.7 s to the right costs 0.2 of the bar at once and another 0.2
        // after 1.5 s inside; three seconds outside cost nothing.
        EnterZone(3);
        Walk(1, 0, 0.7f);
        Assert.Equal(0.8f, Health, 3);
        Assert.Contains("[sound] player_hit", Output.ToString());
        Do("wait 1.5");
        Assert.Equal(0.6f, Health, 3);
        Walk(-1, 0, 0.7f);
        Do("wait 3");
        Assert.Equal(0.6f, Health, 3);

        // Hits that land while the player is dying don't kill them again.
        Walk(1, 0, 0.7f);
        // Eight seconds inside drain the rest; the death sound plays once, and after the respawn
        // the bar is back at 0.6.
        Do("wait 8");
        Assert.Single(Output.ToString().Split('\n'), line => line == "[sound] player_death");
        Assert.False(Player.IsDead);
        Assert.Equal(0.6f, Health, 3);
    }

    [Fact]
    public void DrowningRespawnsThePlayerAtHalfHealthWithTheCheckpointCoins()
    {
        // The 50 coins held at entry are the checkpoint, so the 30 set later are lost on death and
        // "50" shows again.
        Player.CoinState(50);
        EnterZone(2);
        Do("button CallWave", "wait 1.5");
        Player.CoinState(30);
        // A bat's poison is still ticking when the player drowns.
        Player.cntPoisonDamage = 3;
        // The loop steps about one frame at a time, at most 600, until the respawn puts the player
        // back at the origin.
        Walk(0, 1, 1.4f);
        Assert.True(Player.IsDead);
        for (int frame = 0; frame < 600 && Position != Vector2.zero; frame++)
        {
            Do("wait 0.0167");
        }
        Assert.Equal(0.6f, Health, 3);
        Assert.Equal("50", Text("Coins"));
        Do("wait 3");
        Assert.Equal(0.6f, Health, 3);
        Assert.False(Player.IsDead);
        Assert.False(Player.InputBlock);
        Assert.Equal(Vector2.zero, (Vector2)Camera.main.transform.position);
        // Respawning in the hub clears the zone: no enemies, spawner 2 off, wave text hidden and
        // the sprite fully opaque.
        Assert.Empty(Tagged("Enemy"));
        Assert.False(Scene.Spawners[1].gameObject.activeSelf);
        Assert.False(Shown("WaveText"));
        Assert.Equal(1f, Player.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void DashPushesThePlayerOnceTheShopSoldIt()
    {
        // Without a dash level, Shift does nothing and the bar stays 0, so this second of input
        // gives the baseline distance.
        Do("hold 1 0", "wait 0.5", "press LeftShift", "wait 0.5", "hold 0 0", "wait 1");
        float walked = Position.x;
        Assert.Equal(0f, Scene.DashBar.value);

        // After the first level the bar refills in about two seconds: 0.5 after one, full after
        // 2.1.
        Player.UpdDashLvL();
        Do("wait 1");
        Assert.Equal(0.5f, Scene.DashBar.value, 1);
        Do("wait 1.1");
        Assert.Equal(1f, Scene.DashBar.value);
        Do("hold 1 0", "wait 0.5", "press LeftShift", "wait 0.5", "hold 0 0", "wait 1");
        // The same input with a dash must go at least 1.5 units further, and the dash takes from
        // the bar.
        Assert.True(Position.x - walked > walked + 1.5f);
        Assert.True(Scene.DashBar.value < 1);
    }

    [Fact]
    public void AClearedZoneLetsThePlayerBackToTheHub()
    {
        EnterZone(1);
        FightWave(Scene.Spawners[0]);
        FightWave(Scene.Spawners[0]);
        Walk(0, -1, 1);
        Do("press Return", "wait 3.5");
        Assert.Equal(new Vector2(8, 0), Position);
        Assert.False(Scene.Spawners[0].gameObject.activeSelf);
        Assert.False(Shown("ClearText"));
        Assert.False(Player.canChangeGun);
        Assert.All(Scene.Guns, gun => Assert.False(gun.activeSelf));
        Assert.Equal(Player.coins, Player.saveCoins);
        Assert.False(Player.InputBlock);
    }

    [Fact]
    public void TheBranchTheTreeAndEnemiesAreDrawnByHeight()
    {
        // Scenery sorts by the player's height: the branch and tree go from -100 to 100 after
        // walking up 0.8 s.
        Assert.Equal(-100, Scene.Branch.sortingOrder);
        Assert.Equal(-100, Scene.Tree.sortingOrder);
        Walk(0, 1, 0.8f);
        Assert.Equal(100, Scene.Branch.sortingOrder);
        Assert.Equal(100, Scene.Tree.sortingOrder);
        Walk(0, -1, 0.8f);

        EnterZone(1);
        Do("button CallWave", "wait 1.5");
        // Just after the next once-a-second sort.
        Do($"wait {System.Math.Ceiling(Time.time) - Time.time + 0.05:F2}");
        var enemies = Tagged("Enemy").Select(e => e.GetComponent<SpriteRenderer>()).OrderBy(e => e.transform.position.y).ToArray();
        Assert.Equal(2, enemies.Length);
        // The lower enemy gets the higher sorting order, so it is drawn in front.
        Assert.True(enemies[0].sortingOrder > enemies[1].sortingOrder);
    }

    [Fact]
    public void EachSoundPlaysOnceAtAPitchNearOne()
    {
        // Opening the shop plays "pop" once at a pitch between 0.9 and 1.1; the fixed seed makes
        // the not-exactly-1 check repeatable.
        var source = SoundManager.Instance.GetComponent<AudioSource>();
        Walk(0, -1, 0.8f);
        Do("press E");
        Assert.Single(Output.ToString().Split('\n'), line => line == "[sound] pop");
        Assert.InRange(source.pitch, 0.9f, 1.1f);
        Assert.NotEqual(1f, source.pitch);
    }

    [Fact]
    public void TheDropdownSampleReportsBothChoicesOrAsksForOne()
    {
        // With nothing picked the button reports an error; picking 1 and 2 reports both values on
        // a second line.
        Do("button DropdownButton");
        Assert.Equal("Error: Please make a selection", Text("DropdownText"));
        Do("select DropdownA 1", "select DropdownB 2", "button DropdownButton");
        Assert.Equal("Selected values:\n1 - 2", Text("DropdownText"));
    }
}

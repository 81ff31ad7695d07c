using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static System.FormattableString;

// The scripts keep statics (Player.Instance, Player.IsDead, ...), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene and plays it with the example's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    private static readonly Vector3[] PortalWalks = { new(1, 0, 1.8f), new(-1, 0, 1.8f), new(0, 1, 2.2f) };
    private readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Output = new();
    protected readonly Session Game;

    protected GameTest()
    {
        Console.SetOut(Output);
        UnityEngine.Random.InitState(1);
        Game = new Session();
    }

    protected GameScene Scene => Game.Scene;
    protected Player Player => Game.Scene.Player;
    protected Vector2 Position => Player.transform.position;
    protected float Health => Scene.HealthBar.value;

    public void Dispose() => Console.SetOut(_console);

    protected void Do(params string[] commands)
    {
        foreach (var command in commands) Game.Run(command);
    }

    /// <summary>
    /// The text of an active UI object, or null when it is hidden.
    /// </summary>
    protected static string Text(string name) => GameObject.Find(name)?.GetComponent<TMP_Text>().text;

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    protected void Walk(float horizontal, float vertical, float seconds)
    {
        Do(Invariant($"hold {horizontal} {vertical}"), Invariant($"wait {seconds}"), "hold 0 0");
    }

    /// <summary>
    /// Talks to the quest-giver and presses Space after each line until the stage ends.
    /// </summary>
    protected void TalkThrough()
    {
        Do("press E");
        for (int i = 0; i < 12; i++) Do("wait 2", "press Space");
    }

    /// <summary>
    /// From the start, with the zone's key level given: walks to its portal, goes in and takes the
    /// pistol.
    /// </summary>
    protected void EnterZone(int zone)
    {
        Player.keyLvL = Math.Max(Player.keyLvL, zone);
        Player.AddGun(2);
        Walk(PortalWalks[zone - 1].x, PortalWalks[zone - 1].y, PortalWalks[zone - 1].z);
        Do("press Return", "wait 3.5", "press Alpha2");
    }

    /// <summary>
    /// Calls the next wave and shoots at the nearest live enemy until the wave is cleared.
    /// </summary>
    protected void FightWave(WaveSpawner spawner)
    {
        Do("button CallWave", "wait 1.1");
        for (int shots = 0; shots < 200 && !(spawner.isSpawnFinished && spawner.aliveEnemies == 0); shots++)
        {
            var target = Tagged("Enemy").Where(e => e.GetComponent<SpriteRenderer>().color.a >= 1)
                .OrderBy(e => Vector2.Distance(e.transform.position, Position)).FirstOrDefault();
            Vector2 at = target ? target.transform.position : Position;
            Do(Invariant($"aim {at.x} {at.y}"), "wait 0.1", "click", "wait 0.1");
        }
        Do("wait 1.5");
    }
}

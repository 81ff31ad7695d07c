// The example program: it plays Unity's part, building the scene and running its frames on the
// commands typed on standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        var session = new Session();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            session.Run(line);
        }
    }
}

/// <summary>
/// A started game and the commands that drive it.
/// </summary>
public sealed class Session
{
    public readonly GameScene Scene = GameScene.Build();

    public Session()
    {
        Engine.Frame();
    }

    public void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith('#')) return;
        Console.WriteLine("> " + line);
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "hold":
                    Input.Hold(Number(1), Number(2));
                    break;
                case "press" when Enum.TryParse(words[1], out KeyCode key) && key.ToString() == words[1] && key != KeyCode.None:
                    Input.Press(key);
                    Engine.Frame();
                    break;
                case "press":
                    Console.WriteLine("unknown key: " + words[1]);
                    break;
                case "aim":
                    Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(1), Number(2), 0));
                    break;
                case "click":
                    Input.PressMouse();
                    Engine.Frame();
                    break;
                case "button" when Scene.Buttons.TryGetValue(words[1], out var button):
                    button.Click();
                    break;
                case "select" when Scene.Dropdowns.TryGetValue(words[1], out var dropdown):
                    dropdown.value = (int)Number(2);
                    break;
                case "button":
                case "select":
                    Console.WriteLine("no such UI object: " + words[1]);
                    break;
                case "wait":
                    for (int frames = (int)Math.Round(Number(1) / Time.FrameTime); frames > 0; frames--) Engine.Frame();
                    break;
                case "status":
                    Status();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("bad arguments: " + line);
        }
    }

    /// <summary>
    /// Prints what the screen would show.
    /// </summary>
    private void Status()
    {
        var player = Scene.Player;
        string owned = string.Join(",", new[] { player.canUseGun1, player.canUseGun2, player.canUseGun3 }
            .Select((owns, i) => owns ? (i + 1).ToString() : null).Where(gun => gun != null));
        var shown = Scene.Guns.FirstOrDefault(gun => gun.activeSelf);
        Console.WriteLine($"time {Time.time:F2}");
        Console.WriteLine($"player {(Vector2)player.transform.position} health {Scene.HealthBar.value:F2} dash {Scene.DashBar.value:F2} " +
            $"coins {Scene.CoinText.text} keyLvL {player.keyLvL} guns [{owned}] shown {(shown ? shown.name : "none")} " +
            $"dashLvL {player.dashLvL} poison {player.cntPoisonDamage} {(Player.IsDead ? "dead" : "alive")}");
        Console.WriteLine($"camera {(Vector2)Camera.main.transform.position}");
        PrintUi(Scene.Canvas);
        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            var sprite = enemy.GetComponent<SpriteRenderer>();
            Console.WriteLine($"enemy {enemy.name} {(Vector2)enemy.transform.position} alpha {sprite.color.a:F2} order {sprite.sortingOrder}");
        }
        Console.WriteLine($"branch order {Scene.Branch.sortingOrder}, tree order {Scene.Tree.sortingOrder}");
    }

    private static void PrintUi(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            var ui = parent.GetChild(i).gameObject;
            if (!ui.activeSelf) continue;
            string shows = ui.GetComponent<TMP_Text>() is TMP_Text text ? $" \"{text.text.Replace("\n", " ")}\"" : "";
            if (ui.GetComponent<Slider>() is Slider slider) shows = $" {slider.value:F2}";
            if (ui.GetComponent<Image>() is Image image) shows = $" alpha {image.color.a:F2}";
            if (ui.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) shows = $" value {dropdown.value}";
            var button = ui.GetComponent<Button>();
            if (button) shows = $" \"{button.GetComponentInChildren<TMP_Text>().text}\" {(button.interactable ? "[can click]" : "[locked]")}";
            Console.WriteLine($"ui {ui.name}{shows}");
            if (!button) PrintUi(ui.transform);
        }
    }
}

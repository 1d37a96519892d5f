// The game's start: does the engine host's part on the stand-in engine. It builds the scenes
// (Scenes.cs), runs frames, takes the player's keys and mouse from typed commands and prints what
// the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed at start and after any command that fails to parse; S is seconds of game time, KEY a
    /// KeyCode name, and X Y a point in the same space as object positions, which the engine's
    /// mouse pass tests against 2D colliders.
    /// </summary>
    const string Usage = "commands: wait S | hold KEY... S | press KEY | mouse X Y | click X Y";

    public static void Main(string[] args)
    {
        // With the invariant culture, float.Parse takes a dot as the decimal separator and printed
        // numbers use one too, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        // The first argument names the scene to load before the first frame; with none, the world
        // map loads.
        Engine.Load(args.Length > 0 ? args[0] : "WorldMap");
        Console.WriteLine(Usage);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries absorbs repeated spaces; a blank line gives an empty array, so
            // words[0] throws IndexOutOfRangeException and the usage is printed.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                Do(words);
                Show();
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Only parse errors are caught: a bad number (FormatException), a missing word
                // (IndexOutOfRangeException), or an unknown command or key name (ArgumentException
                // from Enum.Parse or the default case); any other exception ends the loop.
                Console.WriteLine(Usage);
            }
        }
    }

    static void Do(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(words[1]));
                break;
            case "hold":
                // Every word between the command and the last is a key name, and the last is the
                // duration: "hold LeftArrow Space 2" holds both keys for 2 s of frames, and "hold
                // 2" holds nothing and just waits. ToList parses every name before any key is
                // held.
                var keys = words.Skip(1).SkipLast(1).Select(Enum.Parse<KeyCode>).ToList();
                keys.ForEach(Input.Hold);
                Engine.Run(float.Parse(words[^1]));
                // Keys are released only after the whole span has run.
                keys.ForEach(Input.Release);
                break;
            case "press":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                // Press, mouse and click each advance exactly one frame, while wait runs however
                // many frames its span rounds to, possibly none.
                Engine.Step();
                break;
            case "mouse":
            case "click":
                var at = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
                Input.mousePosition = at;
                // The mouse moves for both commands, and a click is also registered at that point
                // before the frame runs.
                if (words[0] == "click")
                {
                    Input.Click(at);
                }
                Engine.Step();
                break;
            default:
                throw new ArgumentException(words[0]);
        }
    }

    /// <summary>
    /// Two decimals: (1.5, -4) prints as (1.50, -4.00).
    /// </summary>
    static string At(Vector3 p) => $"({p.x:0.00}, {p.y:0.00})";

    static void Show()
    {
        Console.WriteLine($"== t {Time.time:0.00} s, scene {SceneManager.GetActiveScene().name}");
        var game = UnityEngine.Object.FindObjectOfType<GameManager>();
        // No live GameManager means the world map, so only the paths are printed, and a path that
        // isn't there is skipped.
        if (game == null)
        {
            foreach (var path in new[] { "Path1", "Path2" }.Select(GameObject.Find).Where(p => p != null))
            {
                var line = path.GetComponent<LineRenderer>();
                var c = line.startColor;
                Console.WriteLine($"path {path.name} to {path.GetComponent<GenericPathController>().LevelName}: width {line.startWidth:0.00}, colour ({c.r:0.00}, {c.g:0.00}, {c.b:0.00})");
            }
            return;
        }
        Console.WriteLine(game.stopped ? $"train stands at {game.previousStation.StationName}" : "train moving");
        if (game.ScoreManager.gameObject.activeInHierarchy)
        {
            Console.WriteLine(game.ScoreManager.ScoreText.text);
        }
        var player = UnityEngine.Object.FindObjectOfType<PlayerInteraction>();
        // The engine's == treats a destroyed object as null, so "none" covers both an unset and a
        // destroyed target.
        var target = player.targetPassenger;
        Console.WriteLine($"player {At(player.transform.position)}, target {(target != null ? At(target.transform.position) : "none")}");
        var ticket = GameObject.Find("TicketCanvas");
        if (ticket != null)
        {
            Console.WriteLine("ticket: " + ticket.GetComponentInChildren<Text>().text);
        }
        var progress = GameObject.Find("ProgressCanvas");
        if (progress != null)
        {
            // Transform.Find looks only at direct children, inactive ones included. The list is
            // read by position: four station labels, three fills, then three circles, with Circle1
            // not printed.
            var parts = new[] { "S1", "S2", "S3", "S4", "Fill", "Fill2", "Fill3", "Circle2", "Circle3", "Circle4" }
                .Select(n => progress.transform.Find(n).gameObject).ToList();
            Console.WriteLine("progress " + string.Join(" ", parts.Take(4).Select(p => p.GetComponent<Text>().text))
                + " | fills " + string.Join(" ", parts.Skip(4).Take(3).Select(p => p.GetComponent<Image>().fillAmount.ToString("0.00")))
                + " | circles " + string.Join(" ", parts.Skip(7).Select(p => p.GetComponent<Image>().sprite?.name ?? "empty")));
        }
        var win = GameObject.Find("Win Canvas");
        // The win screen is hidden by disabling its Canvas, not its object, so Find still returns
        // it.
        if (win.GetComponent<Canvas>().enabled)
        {
            Console.WriteLine("win: " + win.GetComponentInChildren<Text>().text + ", stars "
                + string.Join(" ", win.GetComponentsInChildren<Image>().Select(i => i.sprite.name)));
        }
        // The passenger template is tagged too, but it sits under the inactive Prefabs holder, so
        // the tag search skips it and only spawned passengers print.
        foreach (var p in GameObject.FindGameObjectsWithTag("Passengers"))
        {
            var passenger = p.GetComponent<PassengerController>();
            Console.WriteLine($"passenger {At(p.transform.position)} to {passenger.DestinationStop.StationName}"
                + (passenger.TickedChecked ? ", stamped" : "") + (passenger.cheater ? ", cheater" : ""));
        }
    }
}

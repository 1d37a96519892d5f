// The scenes the engine would load, built in code as the scene files would hold them (engine scenes
// are not written here): the objects, names and tags the scripts look up, and their serialized
// fields. Art is a blank placeholder.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Builders run at each load, so every load gets fresh objects; the two levels differ only
        // in station names.
        SceneManager.Register("Level1", () => Level(new[] { "Ashford", "Alamead", "Brookmere", "Castleton" }));
        SceneManager.Register("Level2", () => Level(new[] { "Dunmore", "Elmfield", "Fairhaven", "Glenrock" }));
        SceneManager.Register("WorldMap", WorldMap);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        // SetParent keeps the world position, so the local position set next is relative to the
        // parent; with no parent, x and y are world coordinates.
        g.transform.SetParent(parent?.transform);
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    /// <summary>
    /// Sets a serialized field, private ones too, as loading a scene does.
    /// </summary>
    static void Set(object component, string field, object value)
    {
        // The field is looked up on the component's runtime type; a name that isn't found gives
        // null, and SetValue then throws.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }

    /// <summary>
    /// A carriage with a door and ten seats in five columns of two along an aisle of path nodes;
    /// prefabs are templates under an inactive holder.
    /// </summary>
    static void Level(string[] stations)
    {
        var prefabs = Make("Prefabs");
        // Inactive templates get no Awake, Start or updates and are skipped by Find and tag
        // searches. Each template keeps activeSelf true, and an Instantiate copy has no parent, so
        // the copy is live.
        prefabs.SetActive(false);
        var player = Make("Player", prefabs);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        var reach = player.AddComponent<CircleCollider2D>();
        reach.isTrigger = true;
        // The trigger circle has a radius of 1.5 around the player; physics pairs it with any
        // collider whose position lies inside it.
        reach.radius = 1.5f;
        player.AddComponent<PlayerMovement>();
        player.AddComponent<PlayerInteraction>();

        var passenger = Make("Passenger", prefabs);
        passenger.tag = "Passengers";
        var look = passenger.AddComponent<SpriteRenderer>();
        passenger.AddComponent<Animator>();
        // When the prefab is cloned, Engine.Clone repoints sr at the clone's own renderer; the
        // same remapping applies to ScoreText on the child below.
        passenger.AddComponent<PassengerController>().sr = look;
        passenger.AddComponent<PassengerAnimationController>();
        passenger.AddComponent<BoxCollider2D>();

        var popup = Make("ScoreHighlight", prefabs);
        popup.AddComponent<DeltaScoreEvent>().ScoreText = Make("Text", popup).AddComponent<Text>();

        var background = Make("Background");
        background.AddComponent<Animator>();
        var aisle = Make("Aisle", null, 0, -5);
        Make("Door", null, -7, -5).AddComponent<SeatProperties>().ParentNode = Make("DoorNode", aisle, -6);
        for (int column = 0; column < 5; column++)
        {
            // Columns 0 to 4 put nodes at x = -4, -2, 0, 2, 4 on the aisle line y = -5; each
            // column's seats sit at the same x, at y = -4 (top) and -6 (bottom). The door node is
            // at world (-6, -5).
            var node = Make("Node" + column, aisle, 2 * column - 4);
            foreach (bool top in new[] { true, false })
            {
                var seat = Make("Seat" + column + (top ? "Top" : "Bottom"), null, 2 * column - 4, top ? -4 : -6);
                seat.tag = "Passengers Seats";
                var properties = seat.AddComponent<SeatProperties>();
                properties.ParentNode = node;
                // True for columns 0, 2 and 4, false for 1 and 3.
                properties.seatRight = column % 2 == 0;
                properties.topGroupSeats = top;
            }
        }

        var manager = Make("GameManager");
        manager.tag = "GameController";
        var game = manager.AddComponent<GameManager>();
        game.Stations = stations;
        game.trainSchedule = new[] { 5, 20, 20, 20 };
        game.scoreStarLevel = new[] { 5, 15, 30 };
        game.startingPassengers = 4;
        game.passengerSwapped = 2;
        game.background = background;
        game.player = player;
        game.passenger = passenger;
        // Named blank sprites let the printout show which sprite an Image holds.
        game.starFilled = new Sprite { name = "starFilled" };
        game.starUnfilled = new Sprite { name = "starUnfilled" };
        game.passenger1 = new Sprite { name = "passenger1" };
        game.passenger2 = new Sprite { name = "passenger2" };

        var progress = Make("ProgressCanvas");
        var bar = progress.AddComponent<ProgressBar>();
        foreach (var label in new[] { "S1", "S2", "S3", "S4" })
        {
            // Set reaches ProgressBar's fields by these exact names, private ones included.
            Set(bar, label, Make(label, progress).AddComponent<Text>());
        }
        foreach (var part in new[] { "Fill", "Fill2", "Fill3", "Bar", "Bar2", "Bar3", "Circle1", "Circle2", "Circle3", "Circle4" })
        {
            var image = Make(part, progress).AddComponent<Image>();
            // Fills start empty and every other image starts full.
            image.fillAmount = part.StartsWith("Fill") ? 0 : 1;
            Set(bar, part, image);
        }
        Set(bar, "color", new Color(0.2f, 0.6f, 1f));
        Set(bar, "bckgr_color", new Color(0.1f, 0.1f, 0.2f));
        bar.circleFull = new Sprite { name = "circleFull" };
        progress.AddComponent<ProgressTextManager>();

        var scoreCanvas = Make("ScoreCanvas");
        var score = scoreCanvas.AddComponent<ScoreManager>();
        score.ScoreText = Make("ScoreText", scoreCanvas).AddComponent<Text>();
        score.ScoreHighlightPrefab = popup;

        Make("Ticket", Make("TicketCanvas")).AddComponent<Text>();

        var win = Make("Win Canvas");
        // Only the Canvas is disabled, so the win object and its texts remain findable.
        win.AddComponent<Canvas>().enabled = false;
        Make("WinText", win).AddComponent<Text>();
        for (int i = 1; i <= 3; i++)
        {
            // All three stars start unfilled.
            Make("Star" + i, win).AddComponent<Image>().sprite = game.starUnfilled;
        }
        Make("FontFix").AddComponent<FontFix>().font = new Font();
    }

    static void WorldMap()
    {
        // Path1 bends up through (0, 2) and Path2 runs straight along y = -3; SetPositions keeps
        // its own copy of the points.
        Path("Path1", "Level1", new Vector3(-5, 0), new Vector3(0, 2), new Vector3(5, 0));
        Path("Path2", "Level2", new Vector3(-5, -3), new Vector3(5, -3));
        Make("FontFix").AddComponent<FontFix>().font = new Font();
    }

    static void Path(string name, string level, params Vector3[] points)
    {
        var line = Make(name).AddComponent<LineRenderer>();
        line.SetPositions(points);
        // The resting look is width 0.1 and white; Program prints the start width and colour, so
        // any change by GenericPathController shows there.
        line.startWidth = line.endWidth = 0.1f;
        line.startColor = line.endColor = Color.white;
        var path = line.gameObject.AddComponent<GenericPathController>();
        path.PathName = name;
        path.LevelName = level;
        path.HighlightColor = new Color(1, 0.8f, 0);
        path.HighlightWidth = 0.2f;
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of ../shared/jobs.md, on the example's own scenes as the start loads them, then
/// the rules the jobs rest on. The engine stand-in is global, so the tests of this class run one at
/// a time.
/// </summary>
public class GameTests
{
    static GameManager Level()
    {
        // A fixed seed repeats seat and destination picks, so indices like Passengers()[0] name
        // the same passenger on every run.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        Engine.Load("Level1");
        return Object.FindObjectOfType<GameManager>();
    }

    static List<PassengerController> Passengers()
    {
        return GameObject.FindGameObjectsWithTag("Passengers").Select(p => p.GetComponent<PassengerController>()).ToList();
    }

    /// <summary>
    /// Index 0 is the first station on the track.
    /// </summary>
    static Station Station(GameManager game, int index) => game.TrainTrack.GetStation(index).Station;

    static void Press(KeyCode key)
    {
        Input.Press(key);
        Engine.Step();
    }

    /// <summary>
    /// Walks the player onto the passenger and presses E until the ticket shows.
    /// </summary>
    static void ShowTicket(PassengerController passenger)
    {
        // One frame runs after the move and before the first press.
        Object.FindObjectOfType<PlayerInteraction>().transform.position = passenger.transform.position;
        Engine.Step();
        // At least one E is pressed; the loop does not end if the ticket never shows.
        do
        {
            Press(KeyCode.E);
        }
        while (GameObject.Find("TicketCanvas") == null);
    }

    [Fact]
    public void Journey_StopsAtEachStationForItsStopAndStaysStoppedAfterTheLast()
    {
        var game = Level();
        float now = 0;
        // Times are cumulative. Between stops currentStation is null. After Castleton at 110 s the
        // train stays stopped even once currentStation is null again, as at 140 s.
        foreach (var (at, station) in new (float, string)[] { (4.9f, null), (5.1f, "Ashford"), (20.1f, null), (40.1f, "Alamead"),
            (55.1f, null), (75.1f, "Brookmere"), (90.1f, null), (110.1f, "Castleton"), (140, null) })
        {
            // Run takes the gap since the last check.
            Engine.Run(at - now);
            now = at;
            Assert.Equal(station, game.currentStation?.StationName);
            Assert.Equal(station != null || at > 110, game.stopped);
        }
        // Four stops and three starts: no start follows the last station.
        Assert.Equal(new[] { "StopMoving", "StartMoving", "StopMoving", "StartMoving", "StopMoving", "StartMoving", "StopMoving" },
            game.background.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void ProgressBar_LabelsStationsColoursPartsAndFillsEachSegmentOverItsTravel()
    {
        Level();
        var canvas = GameObject.Find("ProgressCanvas").transform;
        Text Label(string name) => canvas.Find(name).GetComponent<Text>();
        Image Part(string name) => canvas.Find(name).GetComponent<Image>();
        Assert.Equal(new[] { "Ashford", "Alamead", "Brookmere", "Castleton" }, new[] { "S1", "S2", "S3", "S4" }.Select(n => Label(n).text));
        Assert.NotEqual(new Color(), Part("Fill").color);
        Assert.Equal(Part("Fill").color, Part("Circle4").color);
        Assert.Equal(Part("Fill").color, Label("S2").color);
        Assert.NotEqual(Label("S1").color, Label("S2").color);

        // At 41 s the train is at Alamead, so the first segment is full and Circle2 is filled
        // while Circle3 is still empty.
        Engine.Run(41);
        Assert.Equal(1, Part("Fill").fillAmount, 2);
        Assert.Equal("circleFull", Part("Circle2").sprite.name);
        Assert.Null(Part("Circle3").sprite);
        // At 65 s the train is 10 s into the 20 s run from Alamead, so Fill2 is about half.
        Engine.Run(24);
        Assert.Equal(0.5f, Part("Fill2").fillAmount, 1);
    }

    [Fact]
    public void Boarding_PassengersAppearAtTheDoorAndSitEachOnItsOwnSeat()
    {
        var game = Level();
        var start = Time.time;
        Engine.Run(9.9f);
        Assert.Empty(Passengers());
        while (Passengers().Count == 0)
        {
            Engine.Step();
        }
        // The range allows for frame length around the 10 s arrival.
        Assert.InRange(Time.time - start, 10, 10.2f);
        var door = GameObject.Find("Door").transform.position;
        Assert.Equal(door.x, Passengers()[0].transform.position.x);

        Engine.Run(20);
        var passengers = Passengers();
        Assert.Equal(4, passengers.Count);
        Assert.Equal(4, passengers.Select(p => p.CurrentSeat).Distinct().Count());
        Assert.Equal(6, game.NonTakenSeats.Count);
        foreach (var p in passengers)
        {
            var seat = p.CurrentSeat.GetComponent<SeatProperties>();
            Assert.True(seat.seatTaken);
            // A seated passenger stands 5 units above its seat.
            Assert.Equal(seat.transform.position + new Vector3(0, 5), p.transform.position);
            Assert.Equal(seat.seatRight ? 4 : 5, p.GetComponent<Animator>().GetInteger("PassengerState"));
            Assert.Equal(seat.topGroupSeats ? "ChairsTop" : "ChairsBottom", p.sr.sortingLayerName);
            Assert.True(game.TrainTrack.IsStationAfter(Station(game, 0), p.DestinationStop));
            Assert.Equal("passenger1", p.sr.sprite.name);
        }
    }

    [Fact]
    public void SeatChange_WaitsForTheLockThenMovesToAFreeSeatAndFreesTheOldOne()
    {
        var game = Level();
        Engine.Run(30);
        var passenger = Passengers()[0];
        var old = passenger.CurrentSeat;
        // A zero decision time makes the passenger choose at once. Holding the lock must keep it
        // seated.
        passenger.TimeUntilDecision = 0;
        game.passengerLock = true;
        Engine.Run(7);
        Assert.Same(old, passenger.CurrentSeat);
        Assert.True(old.GetComponent<SeatProperties>().seatTaken);

        game.passengerLock = false;
        Engine.Run(7);
        Assert.NotSame(old, passenger.CurrentSeat);
        Assert.False(old.GetComponent<SeatProperties>().seatTaken);
        Assert.Contains(old, game.NonTakenSeats);
    }

    [Fact]
    public void MiddleStop_PassengersForThisStationLeaveCheatersStayAndNewOnesBoard()
    {
        var game = Level();
        Engine.Run(30);
        var passengers = Passengers();
        for (int i = 0; i < 4; i++)
        {
            // Passengers 0, 1 and 3 go to Alamead and passenger 2 to Castleton. Passenger 1
            // cheats, so it stays past its stop.
            passengers[i].DestinationStop = Station(game, i == 2 ? 3 : 1);
            passengers[i].cheater = i == 1;
        }
        // Output is captured to catch printed exceptions, then restored in finally so later tests
        // still write to the console.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            // The last leaver is thrown out before the departures reach it.
            Engine.Run(15.1f);
            ShowTicket(passengers[3]);
            Press(KeyCode.E);
            ShowTicket(passengers[3]);
            Engine.Run(8.8f);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", output.ToString());
        // UnityEngine.Object equality makes a destroyed object compare equal to null.
        Assert.True(passengers[0] == null && passengers[3] == null);
        Assert.False(passengers[1] == null || passengers[2] == null);
        var boarded = Passengers().Except(passengers).ToList();
        Assert.Equal(2, boarded.Count);
        Assert.All(boarded, p => Assert.Equal("passenger2", p.sr.sprite.name));
        // The leavers' seats are free again, each once.
        Assert.Equal(6, game.NonTakenSeats.Count);
    }

    [Fact]
    public void Conductor_ArrowKeysAndWasdMoveThePlayerAtItsSpeed()
    {
        Level();
        var player = Object.FindObjectOfType<PlayerMovement>().transform;
        // Holding both keys for 1 s moves the player about 5 units on each axis, so a diagonal is
        // not scaled down. The range allows for frame timing.
        Input.Hold(KeyCode.RightArrow);
        Input.Hold(KeyCode.W);
        Engine.Run(1);
        Input.Release(KeyCode.RightArrow);
        Input.Release(KeyCode.W);
        Assert.InRange(player.position.x, 4.85f, 5.05f);
        Assert.InRange(player.position.y, 4.85f, 5.05f);
    }

    [Fact]
    public void TicketCheck_StampsShowsAndHidesThenThrowsOutByTheStop()
    {
        var game = Level();
        Engine.Run(41);
        var score = game.ScoreManager;
        var passengers = Passengers();
        PassengerController atStop = passengers[0], pastStop = passengers[1], beforeStop = passengers[2];
        atStop.DestinationStop = Station(game, 1);
        pastStop.DestinationStop = Station(game, 0);
        beforeStop.DestinationStop = Station(game, 3);

        ShowTicket(atStop);
        Assert.True(atStop.TickedChecked);
        Assert.Equal(1, score.Score);
        // The first check stamps the ticket for 1 point. A second check at the passenger's own
        // stop adds 10, and further checks add nothing.
        Assert.Equal("Alamead", GameObject.Find("TicketCanvas").GetComponentInChildren<Text>().text);
        Assert.Equal(Color.black, atStop.GetComponent<Renderer>().material.GetColor("_Color2in"));
        Press(KeyCode.E);
        Assert.Null(GameObject.Find("TicketCanvas"));
        ShowTicket(atStop);
        Assert.Equal(11, score.Score);
        Press(KeyCode.E);
        ShowTicket(atStop);
        Assert.Equal(11, score.Score);
        foreach (var (passenger, expected) in new[] { (pastStop, 15), (beforeStop, 11) })
        {
            ShowTicket(passenger);
            Press(KeyCode.E);
            ShowTicket(passenger);
            Assert.Equal(expected, score.Score);
        }
        // At 49 s the train is still at Alamead. Those for this stop or an earlier one are gone;
        // the one for a later stop stays.
        Engine.Run(8);
        Assert.True(atStop == null && pastStop == null);
        Assert.False(beforeStop == null);
    }

    [Fact]
    public void Cheaters_CostAPointEveryFiveSecondsUntilThrownOut()
    {
        var game = Level();
        Engine.Run(41);
        var cheater = Passengers()[0];
        cheater.DestinationStop = Station(game, 0);
        // A cheater for a passed stop costs 1 point per 5 s, so 10.5 s gives -2.
        Engine.Run(10.5f);
        Assert.Equal(-2, game.ScoreManager.Score);
        ShowTicket(cheater);
        Press(KeyCode.E);
        ShowTicket(cheater);
        Assert.Equal(2, game.ScoreManager.Score);
        // Once the cheater is thrown out, the score no longer drops.
        Engine.Run(20);
        Assert.Equal(2, game.ScoreManager.Score);
    }

    [Fact]
    public void Score_TextAndPopUpsThatDriftAndGo()
    {
        var game = Level();
        Engine.Step();
        game.ScoreManager.UpdateScore(3);
        game.ScoreManager.UpdateScore(-4);
        Engine.Step();
        Assert.Equal("Score: -1", game.ScoreManager.ScoreText.text);
        var pops = game.ScoreManager.gameObject.GetComponentsInChildren<DeltaScoreEvent>();
        Assert.Equal(new[] { "+3", "-4" }, pops.Select(p => p.ScoreText.text));
        var heights = pops.Select(p => p.transform.localPosition.y).ToArray();
        Engine.Run(1);
        // A gain drifts up and a loss drifts down. Both are gone within 2.8 s.
        Assert.True(pops[0].transform.localPosition.y > heights[0] && pops[1].transform.localPosition.y < heights[1]);
        Engine.Run(1.8f);
        Assert.Empty(game.ScoreManager.gameObject.GetComponentsInChildren<DeltaScoreEvent>());
    }

    [Fact]
    public void LastStop_HidesTheBarsAndShowsTheScoreWithStarsForEachLevelReached()
    {
        var game = Level();
        Engine.Run(30);
        Passengers().ForEach(p => p.cheater = false);
        game.ScoreManager.UpdateScore(20);
        // At 111 s the train is past Castleton's arrival at 110 s. With no cheaters left the score
        // stays 20.
        Engine.Run(81);
        Assert.Null(GameObject.Find("ProgressCanvas"));
        Assert.Null(GameObject.Find("ScoreCanvas"));
        var win = GameObject.Find("Win Canvas");
        Assert.True(win.GetComponent<Canvas>().enabled);
        Assert.Equal("Score: 20", win.GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "starFilled", "starFilled", "starUnfilled" }, win.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
    }

    [Fact]
    public void RestartAndExit_RReloadsTheLevelAndEscapeLoadsTheMap()
    {
        var game = Level();
        Engine.Run(1);
        game.ScoreManager.UpdateScore(5);
        Press(KeyCode.R);
        var fresh = Object.FindObjectOfType<GameManager>();
        Assert.True(game == null);
        Assert.Equal(0, fresh.ScoreManager.Score);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Press(KeyCode.Escape);
        Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FontFix_SetsPointFiltering()
    {
        Level();
        Assert.Equal(FilterMode.Point, Object.FindObjectOfType<FontFix>().font.material.mainTexture.filterMode);
    }

    [Fact]
    public void WorldMap_HoveredPathHighlightsAndAClickLoadsItsLevel()
    {
        Scenes.Register();
        Engine.Load("WorldMap");
        Engine.Step();
        var line = GameObject.Find("Path1").GetComponent<LineRenderer>();
        var other = GameObject.Find("Path2").GetComponent<LineRenderer>();
        // (0, 1.9) lies 0.1 below Path1's peak at (0, 2), while (0, 1.7) is 0.3 below it.
        Input.mousePosition = new Vector3(0, 1.9f);
        Engine.Step();
        Assert.Equal((0.2f, new Color(1, 0.8f, 0)), (line.endWidth, line.startColor));
        Assert.Equal(0.1f, other.startWidth);
        Input.mousePosition = new Vector3(0, 1.7f);
        Engine.Step();
        Assert.Equal((0.1f, Color.white), (line.endWidth, line.startColor));
        Input.Click(new Vector3(2.5f, -2.9f));
        Engine.Step();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Interaction_DestroysWhatEntersItsTrigger()
    {
        Scenes.Register();
        Engine.Load("WorldMap");
        var gate = new GameObject("Gate");
        gate.AddComponent<Collider>().isTrigger = true;
        gate.AddComponent<Interaction>();
        var box = new GameObject("Box");
        box.AddComponent<Collider>();
        box.transform.position = new Vector3(2, 0);
        Engine.Step();
        Assert.False(box == null);
        box.transform.position = new Vector3(0.4f, 0);
        // At x 2 the box stays; moved to x 0.4 it enters the trigger and is destroyed, while the
        // gate remains.
        Engine.Step();
        Assert.True(box == null);
        Assert.False(gate == null);
    }

    [Fact]
    public void TrainTrack_StationByTimeLookUpsAndLaterDestinations()
    {
        var track = new TrainTrack();
        foreach (var (name, travel, stop) in new[] { ("A", 10, 5), ("B", 20, 3), ("C", 5, 5), ("D", 5, 5) })
        {
            track.AddStation(new Station(name), travel, stop);
        }
        // A arrives at 10 s and stops until 15 s, and B spans 35 to 38 s. Each stop includes its
        // arrival time but not its departure time.
        Assert.Equal(new[] { null, "A", "A", null, null, "B", "B", null },
            new[] { 9.99f, 10, 14.99f, 15, 34.99f, 35, 37.99f, 38 }.Select(t => track.CurrentStation(t)?.StationName));
        Assert.Null(track.CurrentStation(60));
        Assert.Equal(-1, track.GetIndexStation("Z"));
        Assert.Equal(2, track.GetIndexStation("C"));
        // Only stations after B can be drawn. A hundred draws are meant to hit both C and D.
        var drawn = Enumerable.Range(0, 100).Select(_ => track.PickRandomStationAfter(track.GetStation("B").Station).StationName).Distinct();
        Assert.Equal(new[] { "C", "D" }, drawn.OrderBy(n => n));
    }

    [Fact]
    public void ActionGetPos_FollowsTheShareOfTotalLength()
    {
        var nodes = new[] { new Vector3(0, 0), new Vector3(3, 0), new Vector3(3, 4) }
            .Select(p => new GameObject("Node") { transform = { position = p } }).ToList();
        var action = new Action(nodes);
        Assert.Equal(new List<float> { 0, 3, 7 }, action.dists);
        // The total length is 7, so 0.5 is 3.5 along: 0.5 up the second leg, at (3, 0.5). Shares
        // above 1 stop at the last node. 3/14 is 1.5 along the first leg.
        Assert.Equal(new Vector3(3, 0.5f), action.GetPos(0.5f));
        Assert.Equal(new Vector3(3, 4), action.GetPos(1.2f));
        Assert.Equal(new Vector3(1.5f, 0), action.GetPos(3 / 14f));
    }

    [Fact]
    public void Pathfind_ClimbsFromOneSeatToTheCommonNodeAndDownToTheOther()
    {
        var root = new GameObject("Root");
        GameObject Node(string name, GameObject parent)
        {
            var node = new GameObject(name);
            node.transform.SetParent(parent.transform);
            return node;
        }
        GameObject Seat(string name, GameObject node)
        {
            var seat = new GameObject(name);
            seat.AddComponent<SeatProperties>().ParentNode = node;
            return seat;
        }
        var left = Node("Left", root);
        var right = Node("Right", root);
        var path = new PassengerAI().Pathfind(Seat("Seat1", Node("N1", left)), Seat("Seat2", Node("N2", right)));
        Assert.Equal(new[] { "Seat1", "N1", "Left", "Right", "N2", "Seat2" }, path.Select(g => g.name));
        // Seats on the same node go straight from one to the other.
        Assert.Equal(new[] { "Seat1", "Seat3" }, new PassengerAI().Pathfind(Seat("Seat1", left), Seat("Seat3", left)).Select(g => g.name));
    }
}

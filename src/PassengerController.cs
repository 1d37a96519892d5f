/*
 * Drives one passenger's life on the train. On Awake it picks a later destination station and,
 * with a 20% chance, marks itself a cheater. It then spawns at the door, reserves a random free
 * seat and starts walking there. Update moves it along an Action path over SecondsToMove seconds
 * and picks a walking animation from the direction of travel. On arrival it takes a seated pose
 * and, after a random wait, changes seats. LeaveTrain sends it back to the door, where it is
 * destroyed. The GameManager's NonTakenSeats list and each seat's seatTaken flag must be kept in
 * step by every reserve and release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PassengerController : MonoBehaviour
{
    public SpriteRenderer sr;
    private GameManager GameManager;
    public GameObject CurrentSeat { get; set; }
    private Animator animationController;
    public bool TickedChecked;
    public Station DestinationStop;
    private GameObject NextSeat;
    private Color32 Shirt;
    private Color32 Hair;
    private Color32 HairDark;
    private Color32 Shirt2;
    private Color32 Shirt3;
    private Color32 Hair2;
    private Color32 Jacket;
    public bool cheater;
    private bool Leaving;

    private PassengerAI Ai;
    private Action Action;
    private bool Moving;
    private float SecondsToMove;
    private float MoveProgress;
    public float TimeUntilDecision;
    private float Counter;


    private void Awake()
    {
        // Random.Range with int arguments excludes the upper bound, so the first seat change comes
        // after 25 to 49 seconds.
        TimeUntilDecision = UnityEngine.Random.Range(25, 50);
        Counter = 0;
        TickedChecked = false;

        Ai = new PassengerAI();
        GameManager = FindObjectOfType<GameManager>();
        animationController = gameObject.GetComponent<Animator>();


        Shirt = new Color32(91, 110, 225, 255);
        Shirt2 = new Color32(244, 244, 244, 255);
        Hair = new Color32(233, 224, 037, 255);
        HairDark = new Color32(207, 200, 047, 255);
        Shirt3 = new Color32(112, 111, 112, 255);
        Hair2 = new Color32(132, 127, 134, 255);
        Jacket = new Color32(96, 57, 19, 255);


        // This reads GameManager.currentStation, so a passenger must be created while the train
        // has a current station.
        DestinationStop = GameManager.TrainTrack.PickRandomStationAfter(GameManager.currentStation);

        /// random bool cheater
        if (UnityEngine.Random.Range(0, 10) > 1) // 80% non cheater
        {
            cheater = false;
        }
        else cheater = true; // 20% cheater

        // The door offset only lasts until the first Update, which places the passenger on the
        // door-to-seat path.
        Vector3 doorOffset = new Vector3(0, 5);
        var d = GameObject.Find("Door");
        transform.position = d.transform.position + doorOffset;
        Moving = true;
        SecondsToMove = UnityEngine.Random.Range(4, 8);
        MoveProgress = 0;
        NextSeat = PickRandomSeat();
        // Pathfind reads SeatProperties from both ends, so the Door object needs that component
        // too.
        Action = new Action(Ai.Pathfind(d, NextSeat));

    }

    private void Update()
    {
        Counter += Time.deltaTime;
        // A seat change waits until the passenger is seated and the GameManager is not removing
        // passengers. The new seat is reserved before the old one is released, so a passenger
        // cannot pick the seat it is leaving.
        if (Counter > this.TimeUntilDecision && !Moving && !GameManager.passengerLock)
        {
            NextSeat = PickRandomSeat();
            CurrentSeat.GetComponent<SeatProperties>().seatTaken = false;
            GameManager.NonTakenSeats.Add(CurrentSeat);
            Action = new Action(Ai.Pathfind(CurrentSeat, NextSeat));
            Moving = true;
            SecondsToMove = 6;
            MoveProgress = 0;

        }
        if (Moving)
        {
            // Over 6 seconds at 60 frames per second, each frame adds about 0.0028. GetPos clamps
            // anything at 1 or above to the last node.
            MoveProgress += Time.deltaTime / SecondsToMove;
            var newPos = Action.GetPos(MoveProgress);
            // z is forced to 0 so the passenger stays on the 2D drawing plane whatever depth the
            // nodes have.
            newPos.z = 0;
            // The direction has to be measured before the transform is overwritten with the new
            // position.
            animationControl(transform.position, newPos);
            transform.position = newPos;
            if (MoveProgress >= 1f)
            {
                if (Leaving)
                {
                    // Destroy takes effect at the end of the frame; nothing after it applies to
                    // a passenger that has left.
                    Destroy(gameObject);
                    return;
                }
                Moving = false;
                Counter = 0;
                // The passenger has arrived: the reserved NextSeat becomes the held seat, and the
                // path is dropped until the next decision.
                CurrentSeat = NextSeat;
                correctPositioning();
                NextSeat = null;
                Action = null;
                // The seated passenger is drawn 5 units above the seat node, the same offset used
                // at spawn.
                transform.position += new Vector3(0,5);
                // This gives an int range of 40 to 49 seconds before the next seat change.
                TimeUntilDecision = UnityEngine.Random.Range(40, 50);
            }
        }

    }

    /// <summary>
    /// Maps the frame's movement direction to a PassengerState. SignedAngle is measured from the
    /// movement vector to up around +z. For example, moving right (1, 0) gives +90, which is state
    /// 2, and moving left gives −90, which is state 1. A zero movement vector yields an angle of 0,
    /// so a frame without movement selects state 0.
    /// </summary>
    void animationControl(Vector3 current, Vector3 newPos) {
        var movementVector = newPos - current;
        var angle = Vector3.SignedAngle(movementVector, Vector3.up, Vector3.forward);
        var currentState = animationController.GetInteger("PassengerState");
        if(angle <= 45 && angle > -45) {
          // The state is written only when it changes, which avoids resetting the animator every
          // frame.
          if(currentState != 0) {
            animationController.SetInteger("PassengerState", 0);
            Debug.Log("moving up");
          }
        } else if(angle > -135 && angle <= -45) {
          if(currentState != 1) {
            animationController.SetInteger("PassengerState", 1);
            Debug.Log("moving left");
          }
        } else if(angle > 45 && angle <= 135) {
          if(currentState != 2) {
            animationController.SetInteger("PassengerState", 2);
            Debug.Log("moving right");
          }
        } else if(angle > 135 || angle <= -135) {
          if(currentState != 3) {
            animationController.SetInteger("PassengerState", 3);
              Debug.Log("moving down");
          }
        }
    }

    /// <summary>
    /// Get random seat from GetAllNonTakenSeats() method
    /// </summary>
    private GameObject PickRandomSeat()
    {
        // This is GameManager's own list, so removing a seat here removes it for every passenger.
        var nonTakenSeats = GetAllNonTakenSeats();
        // The int Range excludes the count, so every free seat can be picked.
        var randomSeat = nonTakenSeats[UnityEngine.Random.Range(0, nonTakenSeats.Count)];
        randomSeat.GetComponent<SeatProperties>().seatTaken = true;
        GameManager.NonTakenSeats.Remove(randomSeat);
        return randomSeat;
    }

    /// <summary>
    /// sets the passenger's sorting layer and seated pose depending on the current seat
    /// </summary>
    private void correctPositioning()
    {
        // Change the passenger's sprite depending on the seat.
        if (!CurrentSeat.GetComponent<SeatProperties>().topGroupSeats)
        {
          // Seats outside the top group use the ChairsBottom sorting layer, and top-group seats
          // use ChairsTop, both at order 1.
          sr.sortingLayerName = "ChairsBottom";
          sr.sortingOrder = 1;
        }
        else
        {
          sr.sortingLayerName = "ChairsTop";
          sr.sortingOrder = 1;
        }


        // States 4 and 5 are the seated poses, facing by the seat's seatRight flag. They are
        // outside the 0–3 walking range that animationControl sets.
        if (CurrentSeat.GetComponent<SeatProperties>().seatRight)
        {
            animationController.SetInteger("PassengerState", 4);
        }
        else
        {
          animationController.SetInteger("PassengerState", 5);
        }

    }
    public void FlipPassenger(bool b)
    {
      sr.flipX = b;
    }

    /// <summary>
    /// Method returns a list of seats that do not have a taken bool seat
    /// </summary>
    public List<GameObject> GetAllNonTakenSeats()
    {
        // Returns the GameManager's list itself, so callers change shared state.
        return GameManager.NonTakenSeats;
    }

    /// <summary>
    /// Path finding so that passenger leaves train through the door
    /// </summary>
    public void LeaveTrain()
    {
        // Frees the seat it holds, the one it walks to if it is changing seats, for others to take.
        GameObject seat = NextSeat != null ? NextSeat : CurrentSeat;
        seat.GetComponent<SeatProperties>().seatTaken = false;
        GameManager.NonTakenSeats.Add(seat);
        Moving = true;
        SecondsToMove = UnityEngine.Random.Range(4, 8);
        MoveProgress = 0;
        var door = GameObject.Find("Door");
        // The route runs from CurrentSeat to the door. Because Leaving is set, Update destroys the
        // passenger when progress reaches 1 instead of seating it.
        this.Action = new Action(Ai.Pathfind(CurrentSeat, door));
        Leaving = true;
        // A passenger who leaves is no longer counted aboard by the GameManager.
        GameManager.passengerList.Remove(gameObject);

    }

    /// <summary>
    /// Sets in/out colour pairs on the material. Palette[1] supplies the clothes colours and
    /// Palette[0] the hair colours, so each index must be within its list.
    /// </summary>
    public void playerStyle(int index1, int index2, int index3 , List<List<Color32>> Palette)
  {
    Renderer rend = GetComponent<Renderer>();
    rend.material.SetColor("_Color1in", Shirt);
    rend.material.SetColor("_Color1out", Palette[1][index1]);
    rend.material.SetColor("_Color3in", Hair);
    rend.material.SetColor("_Color3out", Palette[0][index2]);
    rend.material.SetColor("_Color5in", HairDark);
    // A darker hair shade is made by multiplying the chosen hair colour channel by channel. For
    // example, (230, 230, 0) becomes about (204, 189, 0).
    var c1 = Palette[0][index2] * new Color(0.888f, 0.820f, 0.787f, 1f);
    rend.material.SetColor("_Color5out", c1);
    rend.material.SetColor("_Color4in", Shirt2);
    rend.material.SetColor("_Color4out", Palette[1][index3]);
  }


  /// <summary>
  /// This is the second look. It has a jacket pair and no dark-hair pair, and it reads the same
  /// palette lists and index ranges.
  /// </summary>
  public void playerStyle2(int index1, int index2, int index3, List<List<Color32>> Palette)
  {
    Renderer rend = GetComponent<Renderer>();
    rend.material.SetColor("_Color1in", Shirt3);
    rend.material.SetColor("_Color1out", Palette[1][index1]);
    rend.material.SetColor("_Color3in", Hair2);
    rend.material.SetColor("_Color3out", Palette[0][index2]);
    rend.material.SetColor("_Color4in", Jacket);
    rend.material.SetColor("_Color4out", Palette[1][index3]);
  }

}

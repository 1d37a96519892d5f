/*
 * Lets the player check passengers within reach of its 2D trigger. Passengers entering and leaving
 * are tracked, the nearest one is kept as the target, and entering or leaving passengers are
 * highlighted or cleared by swapping material colours. Pressing E toggles the ticket canvas.
 * Opening it on an unchecked passenger stamps the ticket, while opening it on a checked passenger
 * tries to throw them out. Score changes go to the ScoreManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInteraction : MonoBehaviour
{
    public GameManager GameManager;
    public ScoreManager ScoreManager;
    private GameObject ticketcanvas;
    private bool showTicketCanvas;
    private List<GameObject> PassengersInRange;
    public GameObject targetPassenger;
    private float stayCount;

    private void Start()
    {
        GameManager = FindObjectOfType<GameManager>();
        ScoreManager = FindObjectOfType<ScoreManager>();
        PassengersInRange = new List<GameObject>();
        ticketcanvas = GameObject.Find("TicketCanvas");
        // GameObject.Find only finds active objects, so the canvas has to be looked up before it
        // is hidden.
        ticketcanvas.SetActive(false);
    }
    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.E) && targetPassenger != null)
        {
            // Each press flips the flag. On one passenger, the first press stamps, the next
            // closes, and the third attempts a throw-out.
            showTicketCanvas = !showTicketCanvas;
            TicketCheck();
        }
    }
    private GameObject CheckClosestPassenger()
    {
        // Squared lengths rank the same as lengths without a square root. An empty list returns
        // null.
        float closestDistance = float.MaxValue;
        GameObject closestPassenger = null;
        foreach (GameObject g in PassengersInRange)
        {
            var v1 = g.transform.position - transform.position;
            var len = v1.sqrMagnitude;
            if (len < closestDistance)
            {
                closestPassenger = g;
                closestDistance = len;
            }
        }
        return closestPassenger;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.CompareTag("Passengers"))
        {
            PassengersInRange.Add(collision.gameObject);
            // The passenger that just entered is not necessarily the nearest, so the target is
            // recomputed.
            if (PassengersInRange.Count > 1)
            {
                targetPassenger = CheckClosestPassenger();
            }
            else
            {
                targetPassenger = collision.gameObject;
            }

            // The highlight goes to the chosen target, which may differ from the passenger that
            // just entered.
            this.targetPassenger.GetComponent<Renderer>().material.SetColor("_Color2in", Color.black);
            this.targetPassenger.GetComponent<Renderer>().material.SetColor("_Color2out", Color.white);

        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {

        // This runs for any collider staying in the trigger, passengers or not, and re-picks the
        // nearest tracked passenger on each physics step.
        targetPassenger = CheckClosestPassenger();

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Passengers"))
        {
            PassengersInRange.Remove(collision.gameObject);
            collision.gameObject.GetComponent<Renderer>().material.SetColor("_Color2in", Color.white);
            collision.gameObject.GetComponent<Renderer>().material.SetColor("_Color2out", Color.black);
            // The canvas only closes when the passenger that left was the target, so the displayed
            // ticket always belongs to someone in reach.
            if (targetPassenger == collision.gameObject)
            {
                targetPassenger = CheckClosestPassenger();
                ticketcanvas.SetActive(false);
                showTicketCanvas = false;
            }
        }
    }

    /// <summary>
    /// Method TicketCheck determines whether a targeted passenger's ticket has been checked or not,
    /// by checking a bool on the passenger.
    /// Stamps if not checked, or forces off if it has been checked.
    /// </summary>
    private void TicketCheck()
    {
        // Only opening the canvas acts on the passenger. Closing just hides it.
        if (showTicketCanvas)
        {
            if (targetPassenger.GetComponent<PassengerController>().TickedChecked)
            {
                ForcePassengerOut();
            }
            else
            {
                StampTicket();
            }
            ticketcanvas.SetActive(true);
            // The canvas shows the target's destination station name.
            ticketcanvas.transform.GetChild(0).gameObject.GetComponentInChildren<Text>().text
            = targetPassenger.GetComponent<PassengerController>().DestinationStop.StationName;
        }
        else
        {
            ticketcanvas.SetActive(false);
        }
    }

    /// <summary>
    /// Method checks whether the ticket has been stamped or not, if it has been stamped it penalizes with -5 score
    /// </summary>
    private void StampTicket()
    {
        // The first stamp sets TickedChecked and gives +1, so the next opening goes to
        // ForcePassengerOut.
        if (!targetPassenger.GetComponent<PassengerController>().TickedChecked)
        {
            targetPassenger.GetComponent<PassengerController>().TickedChecked = true;
            ScoreManager.UpdateScore(1);
        }
        else
        {
            ScoreManager.UpdateScore(-5);
        }
    }

    /// <summary>
    /// Method forcepassengerout removes a person from the train under specific circumstances
    /// </summary>
    private void ForcePassengerOut()
    {
        // A passenger already on the way out is off the passenger list and is not thrown out again.
        if (!GameManager.passengerList.Contains(targetPassenger))
        {
            return;
        }
        // previousStation is the station the train last stopped at, compared by its index on the
        // track.
        int indexPrevStation = GameManager.TrainTrack.GetIndexStation(GameManager.previousStation.StationName);
        int indexDestStation = GameManager.TrainTrack.GetIndexStation(targetPassenger.GetComponent<PassengerController>().DestinationStop.StationName);

        // Suppose stations are A, B, C, D and the last stop was B. A destination of B scores +10,
        // A scores +3 for being past its stop, and C or D scores −5 and stays aboard. LeaveTrain
        // also removes the passenger from passengerList, so the check above ignores it afterwards.
        if (targetPassenger.GetComponent<PassengerController>().DestinationStop.StationName == GameManager.previousStation.StationName)
        {
            ScoreManager.UpdateScore(10);
            targetPassenger.GetComponent<PassengerController>().LeaveTrain();
        }
        else if (indexPrevStation > indexDestStation)
        {
            ScoreManager.UpdateScore(3);
            targetPassenger.GetComponent<PassengerController>().LeaveTrain();
        }
        else
        {
            ScoreManager.UpdateScore(-5);
        }
    }
}

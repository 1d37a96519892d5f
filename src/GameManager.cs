using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{

    public int startingPassengers;
    public int passengerSwapped;
    public GameObject player;
    public GameObject[] passengerSeats;
    public List<GameObject> NonTakenSeats = new List<GameObject>();
    public List<List<Color32>> Palette = new List<List<Color32>>();
    public List<Color32> HairVariants = new List<Color32>();
    public List<Color32> ClothesVariants = new List<Color32>();
    public GameObject passenger;
    public TrainTrack TrainTrack { get; internal set; }
    public GameObject background;
    private Animator backgroundAnimator;
    public ScoreManager ScoreManager;
    internal List<GameObject> passengerList = new List<GameObject>();
    public ProgressBar progressBar;

    public string[] Stations;
    private float timer;
    private float timePerStation;
    public Station currentStation;
    public Station previousStation;
    System.Random rnd = new System.Random();
    public bool stopped;
    public bool passengerLock;
    public int[] trainSchedule;
    public int[] scoreStarLevel;

    public Sprite starFilled;
    public Sprite starUnfilled;

    public Sprite passenger1;
    public Sprite passenger2;

    private void Awake()
    {
        // Must run before other scripts' Awake reads TrainTrack; PassengerController.Awake reads
        // it when a passenger spawns.
        TrainTrack = new TrainTrack();
        ScoreManager = FindObjectOfType<ScoreManager>();
        timePerStation = 0;

        passengerSeats = GameObject.FindGameObjectsWithTag("Passengers Seats");
        backgroundAnimator = background.GetComponent<Animator>();

        // Initializers
        progressBar = FindObjectOfType<ProgressBar>();
        // Stations needs at least four entries for the four progress labels.
        progressBar.S1.text = Stations[0];
        progressBar.S2.text = Stations[1];
        progressBar.S3.text = Stations[2];
        progressBar.S4.text = Stations[3];

        AddSeatsToList();
        AddColorsToPalette();
        InitTrainTrack();


        // The track must be filled by InitTrainTrack before this lookup.
        currentStation = TrainTrack.GetStation(Stations[0]).Station;
        Debug.Log(currentStation.StationName);
        previousStation = currentStation;
        InitGame();
    }

    private void Start()
    {
        StartCoroutine(UpdateBar());
    }

    // Initializes the train track
    void InitTrainTrack()
    {
        for (int i = 0; i < Stations.Length; i++)
        {
            // trainSchedule must be at least as long as Stations; each station gets a 15 second
            // stop.
            TrainTrack.AddStation(new Station(Stations[i]), trainSchedule[i], 15);
        }
    }

    // Initializes the game itself
    void InitGame()
    {
        Instantiate(player, new Vector3(0f, 0f), Quaternion.identity);
        StartCoroutine(CheckForCheaters());
        timer = 0f;
    }

    // Adds all seats to a list in a for loop
    private void AddSeatsToList()
    {
        for (int i = 0; i < passengerSeats.Length; i++)
        {
            NonTakenSeats.Add(passengerSeats[i]);
        }
    }

    // Adds colors to a color palette
    private void AddColorsToPalette()
    {
        HairVariants.Add(new Color32(0, 51, 000, 255));
        HairVariants.Add(new Color32(26, 26, 26, 255));
        HairVariants.Add(new Color32(179, 179, 179, 255));
        HairVariants.Add(new Color32(230, 230, 0, 255));

        ClothesVariants.Add(new Color32(255, 0, 0, 255));
        ClothesVariants.Add(new Color32(51, 102, 0, 255));
        ClothesVariants.Add(new Color32(0, 102, 255, 255));
        ClothesVariants.Add(new Color32(102, 153, 153, 255));
        ClothesVariants.Add(new Color32(51, 51, 0, 255));

        Palette.Add(HairVariants);
        Palette.Add(ClothesVariants);
    }

    // Updates the bar on the top left
    private IEnumerator UpdateBar()
    {

        // The extra 5 seconds sits on top of the first stop time before the bar advances toward
        // station 2.
        yield return new WaitForSeconds(TrainTrack.GetStation(Stations[1]).TimeStoppedAtStation + 5f);
        progressBar.UpdateProgress(1, TrainTrack.GetStation(Stations[1]).TimeToThisStation);
        // Each wait spans travel to a station plus the stop there, so the bar moves once per
        // station.
        timePerStation = TrainTrack.GetStation(Stations[1]).TimeToThisStation + TrainTrack.GetStation(Stations[1]).TimeStoppedAtStation;
        yield return new WaitForSeconds(timePerStation);
        progressBar.UpdateProgress(2, TrainTrack.GetStation(Stations[2]).TimeToThisStation);
        timePerStation = TrainTrack.GetStation(Stations[2]).TimeToThisStation + TrainTrack.GetStation(Stations[2]).TimeStoppedAtStation;
        yield return new WaitForSeconds(timePerStation);
        progressBar.UpdateProgress(3, TrainTrack.GetStation(Stations[3]).TimeToThisStation);
        

    }
    // Update & Game Logic
    void Update()
    {
        timer += Time.deltaTime;
        gameLogic(timer);

        // Restart & Exit Controller
      if (Input.GetKeyDown(KeyCode.R))
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

      if (Input.GetKeyDown(KeyCode.Escape))
        SceneManager.LoadScene("WorldMap");
    }

    // Creates game logic
    /* Logic Flow:
     * 1. Asks the train track for the station the train is at, given the timer;
     * 2. If there is a station and we are not stopped yet, stop the background and remember the station;
     * 3. When stopping, we need to clarify whether our current station is the first, middle, or last stop.
     *      - If the current station is the first, we need to generate several passengers.
     *      - If the circumstance is the middle, we remove the passengers who reached their stop, and then create new passengers.
     *      - If the circumstance is the last, we would deactivate all UI and display a win screen.
     * 4. If there is no station and we are stopped, toggle the stopped bool to false and start moving the background.
     * 
     */
    private void gameLogic(float timer)
    {
        // Null while travelling between stations; the stopped flag turns this into one event per
        // arrival and departure.
        this.currentStation = TrainTrack.CurrentStation(timer);

        // If we don't stop, and we're currently stopped.
        if(stopped && currentStation == null) {
            // After the last station the train stays stopped.
            if (TrainTrack.GetStation(Stations.Length - 1).Station == previousStation)
            {

            } else
            {
                startMoving();
                stopped = false;
            }
        } else if(!stopped && currentStation != null) {
            stopMoving();
            stopped = true;
            // previousStation keeps the last station reached while currentStation goes null
            // between stops; cheater checks and ejection scoring use it.
            previousStation = this.currentStation;

            int indexStation = TrainTrack.GetIndexStation(currentStation.StationName);

            // The index decides which routine runs, so station names must be unique on the track.
            if(indexStation == 0) {
                firstStop();
            } else if(indexStation == Stations.Length - 1) {
                lastStop();
            } else {
                middleStop();
            }
        }
    }

    // What should happen at the last stop?
    private void lastStop()
    {
        // Star levels are checked in turn, so scoreStarLevel needs three entries, in rising order
        // to fill stars left to right.
        int score = FindObjectOfType<ScoreManager>().Score;
        // GameObject.Find only sees active objects; both canvases must still be active here.
        GameObject.Find("ProgressCanvas").SetActive(false);

        GameObject.Find("ScoreCanvas").SetActive(false);

        GameObject winCanvas = GameObject.Find("Win Canvas");
        // Only the Canvas component is enabled, so the Win Canvas object must already be active to
        // be found.
        winCanvas.GetComponent<Canvas>().enabled = true;

        winCanvas.GetComponentInChildren<Text>().text = "Score: " + score;

        if (score >= scoreStarLevel[0])
        {
            winCanvas.transform.Find("Star1").GetComponent<Image>().sprite = starFilled;
        }

        if (score >= scoreStarLevel[1])
        {
            winCanvas.transform.Find("Star2").GetComponent<Image>().sprite = starFilled;
        }

        if (score >= scoreStarLevel[2])
        {
            winCanvas.transform.Find("Star3").GetComponent<Image>().sprite = starFilled;
        }

    }

    // What should happen at the first stop?
    private void firstStop()
    {
        Debug.Log("firstStop Starting passenges: " + startingPassengers);
        StartCoroutine(createPassengersRoutine(startingPassengers));
    }

    // What should happen at the middle stop(s)?
    private void middleStop()
    {
        // Both routines start together and each waits 5 seconds, so leaving and boarding
        // passengers overlap.
        StartCoroutine(deletePassengersRoutine(passengerSwapped));

        StartCoroutine(createPassengersRoutine(passengerSwapped));
    }

    // Start background movement
    private void startMoving()
    {
        Debug.Log("Background starts moving");
        backgroundAnimator.SetTrigger("StartMoving");
    }


    // Stops background movement
    private void stopMoving()
    {
        backgroundAnimator.SetTrigger("StopMoving");
        Debug.Log("Background stops moving");
    }

    // Create Passengers at GameManager
    private IEnumerator createPassengersRoutine(int created)
    {
        // The 5 second delay lets the train finish stopping before passengers appear; each then
        // follows 0.7 seconds later.
        yield return new WaitForSeconds(5);
        for (int i = 0; i < created; i++) // Creates passengers with random variations
        {
            // Index ranges match the palette; Next excludes its upper bound, so every colour can be
            // picked.
            GameObject p = createPassenger(rnd.Next(0, ClothesVariants.Count), rnd.Next(0, HairVariants.Count), rnd.Next(0, ClothesVariants.Count));
            Debug.Log(p);
            passengerList.Add(p);
            yield return new WaitForSeconds(.7f);
        }
    }

    // Delete passengers who have a stop station same as the one they are currently at inside the GameManager
    private IEnumerator deletePassengersRoutine(int deleted)
    {
        // passengerLock stops seated passengers changing seats while others leave.
        passengerLock = true;

        yield return new WaitForSeconds(5);
        // Iterates a copy because matches are removed from passengerList inside the loop.
        foreach (GameObject q in new List<GameObject>(passengerList))
        {
            // Cheaters are skipped, so they stay aboard past their stop for the player to catch, and
            // so are passengers the player has thrown out during the waits.
            if (passengerList.Contains(q) && q.GetComponent<PassengerController>().DestinationStop.StationName == currentStation.StationName && !q.GetComponent<PassengerController>().cheater)
            {
                q.GetComponent<PassengerController>().LeaveTrain();
                this.passengerList.Remove(q);
                yield return new WaitForSeconds(.7f);
            }
        }
        this.passengerLock = false;
    }

    // Checks for cheaters on the train
    private IEnumerator CheckForCheaters()
    {
        while (true)
        {
            // Every 5 seconds, each passenger whose destination index is lower than the last stop
            // costs one point until removed.
            foreach (GameObject q in passengerList)
            {
                int a = TrainTrack.GetIndexStation(previousStation.StationName);
                int b = TrainTrack.GetIndexStation(q.GetComponent<PassengerController>().DestinationStop.StationName);
                if (a > b)
                {
                    ScoreManager.UpdateScore(-1);
                }
            }
            yield return new WaitForSeconds(5.0f);
        }

    }

    // Create Passengers with random clothes
    private GameObject createPassenger(int index1, int index2, int index3) // Creates a passenger with a random variations
    {
        GameObject g = Instantiate(this.passenger, new Vector3(0f, 0f), Quaternion.identity);
        // Passengers created at this station get the second sprite and colour scheme.
        if (currentStation.StationName == "Alamead")
        {
            g.GetComponent<SpriteRenderer>().sprite = passenger2;
            g.GetComponent<PassengerController>().playerStyle2(index1, index2, index3, Palette);
        }
        else
        {
            g.GetComponent<SpriteRenderer>().sprite = passenger1;
            g.GetComponent<PassengerController>().playerStyle(index1, index2, index3, Palette);
        }
        return g;
    }


}

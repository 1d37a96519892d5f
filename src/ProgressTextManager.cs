/*
 * Fills each child Text with the name of the station at the same index on the GameManager's track.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ProgressTextManager : MonoBehaviour
{
  void Start()
  {
    // The GameManager builds the TrainTrack in Awake, which runs before this Start for objects
    // active at scene load.
    GameManager g = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    List<TrainTrack.StationInfo> l = g.TrainTrack.Stations;
    Text[] ts = gameObject.GetComponentsInChildren<Text>();
    // There must be at least as many stations as Text children, or l[i] goes out of range.
    for(int i = 0; i < ts.Length; i++) {
        ts[i].text = l[i].Station.StationName;
    }
  }

  void Update()
  {

  }
}

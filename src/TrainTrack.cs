/*
 * Models a train route as an ordered list of stations, each paired with its travel time from the
 * previous stop and its stop duration. Lookups go by name, matching on StationName, and
 * CurrentStation walks the cumulative timeline to map a journey time to a station or to travel
 * between them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Station
{
    public string StationName { get; }

    public Station(string name)
    {
        this.StationName = name;
    }
}

public class TrainTrack
{
    public List<StationInfo> Stations {get; internal set;}

    public TrainTrack()
    {
        this.Stations = new List<StationInfo>();
    }

    public void AddStation(Station station, float travelTime, float timeStoppedAtStation)
    {
        StationInfo info = new StationInfo(station, travelTime, timeStoppedAtStation);
        Stations.Add(info);
    }

    public StationInfo GetStation(string name)
    {
        // Returns the last station with this name, or null if none matches.
        return Stations.FindLast((info) => name.Equals(info.Station.StationName));
    }

    public StationInfo GetStation(int index)
    {
        return Stations[index];
    }

    public Station PickRandomStation()
    {
        // The integer Range excludes its upper bound, so indices 0 to Count minus 2 are drawn.
        return Stations[Random.Range(0, Stations.Count - 1)].Station;
    }

    /** Picks the next station the player might have to travel to */
    public Station PickRandomStationAfter(Station station)
    {
        int index = GetIndexStation(station.StationName);
        // Draws from the stations after this one; an unknown name gives index -1 and so the whole
        // list.
        return Stations[Random.Range(index + 1, Stations.Count)].Station;
    }

    public bool IsStationAfter(Station station1, Station station2)
    {
        int index1 = GetIndexStation(station1.StationName);
        int index2 = GetIndexStation(station2.StationName);

        return index2 > index1;
    }

    public int GetIndexStation(string stationName)
    {
        // First match wins here, unlike GetStation by name; returns -1 if none matches.
        return Stations.FindIndex((info) => stationName.Equals(info.Station.StationName));
    }

    /** Pass in the current time since the start of the train journey to find out what station
     * the train is at.
     * Null if not at a station
     */
    public Station CurrentStation(float currTime)
    {
        // Example: travel 10 and stop 5, then travel 20 and stop 5; time 12 gives the first
        // station, 20 gives null, 37 the second, and 40 or more null.
        float offset = 0;
        foreach(StationInfo info in Stations)
        {
            offset += info.TimeToThisStation;
            if(currTime < offset) //train is travelling to next station
                return null;
            offset += info.TimeStoppedAtStation;
            if(currTime < offset) //at this station
                return info.Station;
        }
        return null; 
    }

    public class StationInfo
    {
        public Station Station { get; }
        public float TimeToThisStation { get; }
        public float TimeStoppedAtStation { get; }

        public StationInfo(Station station, float timeToThisStation, float timeStoppedAtStation)
        {
            this.Station = station;
            this.TimeToThisStation = timeToThisStation;
            this.TimeStoppedAtStation = timeStoppedAtStation;
        }
    }

}

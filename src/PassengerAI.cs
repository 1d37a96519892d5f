/*
 * Builds a walking route between two seat objects. Pathfind climbs from each seat's ParentNode up
 * the transform hierarchy one level per pass on both sides. It stops when the two sides reach the
 * same transform or when either side reaches a root.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassengerAI
{
    public List<GameObject> Pathfind(GameObject currentSeat, GameObject nextSeat)
    {
        var path = new List<GameObject>();
        var nextBranch = new List<GameObject>();
        GameObject current = currentSeat;
        GameObject next = nextSeat;
        path.Add(current);
        nextBranch.Add(next);
        current = current.GetComponent<SeatProperties>().ParentNode;
        next = next.GetComponent<SeatProperties>().ParentNode;
        // Both sides climb in lockstep, so they only meet at a shared node that sits at equal
        // depth on both sides. The meeting node itself is added to neither list.
        while (current.transform.parent != null && next.transform.parent != null)
        {
            if (current.transform == next.transform)
            {
                break;
            }
            path.Add(current);
            nextBranch.Add(next);
            current = current.transform.parent.gameObject;
            next = next.transform.parent.gameObject;
        }
        // Reversing the second chain makes the returned list run from currentSeat up the hierarchy
        // and then down to nextSeat.
        nextBranch.Reverse();
        path.AddRange(nextBranch);
        return path;
    }
}

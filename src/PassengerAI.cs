using System.Collections.Generic;
using UnityEngine;

public class PassengerAI
{
    public List<GameObject> Pathfind(GameObject currentSeat, GameObject nextSeat)
    {
        var list = new List<GameObject>();
        var list2 = new List<GameObject>();
        GameObject current = currentSeat;
        GameObject next = nextSeat;
        list.Add(current);
        list2.Add(next);
        current = current.GetComponent<SeatProperties>().ParentNode;
        next = next.GetComponent<SeatProperties>().ParentNode;
        while (current.transform.parent != null && next.transform.parent != null)
        {
            if (current.transform == next.transform)
            {
                break;
            }
            list.Add(current);
            list2.Add(next);
            current = current.transform.parent.gameObject;
            next = next.transform.parent.gameObject;
        }
        list2.Reverse();
        list.AddRange(list2);
        return list;
    }
}

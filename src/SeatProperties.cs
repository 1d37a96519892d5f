/*
 * Plain data holder of per-seat flags and a parent object.
 */
using UnityEngine;

public class SeatProperties : MonoBehaviour
{
    public bool seatTaken, seatRight, topGroupSeats;
    public GameObject ParentNode;
}

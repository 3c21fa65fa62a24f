/*
 * Holds only an index and a Vector2 offset, with no column or row fields.
 */
using UnityEngine;

public class BreadRoadSQ{
    public int sqNum;
    public Vector2 anOffset;

    public BreadRoadSQ()
    {

    }
}

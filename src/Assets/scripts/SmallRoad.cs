/*
 * Same shape as CockroachRoadSQ: index, Vector2 offset, column, row and color string.
 */
using UnityEngine;

public class SmallRoadSQ {

    public int sqNum;
    public Vector2 anOffset;
    public int colNum;
    public int rowNum;
    public string iconColor;

    public SmallRoadSQ() {
        
    }
}

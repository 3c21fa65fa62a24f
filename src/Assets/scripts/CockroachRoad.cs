/*
 * Same field set as BigEyeRoadSQ; the empty constructor leaves every field at its default.
 */
using UnityEngine;

public class CockroachRoadSQ {
    public int sqNum;
    public Vector2 anOffset;
    public int colNum;
    public int rowNum;
    public string iconColor;

    public CockroachRoadSQ() {
        
    }
}

/*
 * Plain data holder: an index, a Vector2 offset, column and row numbers, and a color string.
 */
using UnityEngine;

public class BigEyeRoadSQ {

    public int sqNum;
    public Vector2 anOffset;
    public int colNum;
    public int rowNum;
    public string iconColor;

    public BigEyeRoadSQ()
    {

    }
}

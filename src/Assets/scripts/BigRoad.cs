/*
 * Plain data holder with an index, Vector2 offset, column, row, a GameObject reference and a
 * winner string.
 */
using UnityEngine;

public class BigRoadSQ {
    public int	 sqNum;
    public Vector2 anOffset;
    public int colNum;
    public int rowNum;
    public GameObject icon;
    public string winner;
    public BigRoadSQ()
    {
    }
}

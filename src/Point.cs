/*
 * A plain pair of integer coordinates, set together by the constructor.
 */
using UnityEngine;

public struct Point
{
    public int x;
    public int y;

    public Point(int px, int py)
    {
        x = px;
        y = py;
    }
}

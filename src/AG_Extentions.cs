/*
 * Extension methods that multiply or divide Vector2 and Vector3 values component by component. Div
 * follows float rules, so a zero divisor component gives infinity or NaN in that component.
 */
using UnityEngine;

public static class AG_Extentions
{
    public static Vector2 Mul(this Vector2 p1, Vector2 p2)
    {
        return new Vector2(p1.x * p2.x, p1.y * p2.y);
    }

    public static Vector2 Div(this Vector2 p1, Vector2 p2)
    {
        return new Vector2(p1.x / p2.x, p1.y / p2.y);
    }

    public static Vector3 Mul(this Vector3 p1, Vector3 p2)
    {
        return new Vector3(p1.x * p2.x, p1.y * p2.y, p1.z * p2.z);
    }

    public static Vector3 Div(this Vector3 p1, Vector3 p2)
    {
        return new Vector3(p1.x / p2.x, p1.y / p2.y, p1.z / p2.z);
    }
}

// The game's Extensions, missing from the source and written from its callers: one-line changes of a
// Vector3 or Color. sX/sY/sZ/sXY set components, pX/pY/pXY add to them, sA sets the alpha.
using UnityEngine;

public static class Extensions
{
    public static Vector3 sX(this Vector3 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 sY(this Vector3 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 sZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }

    public static Vector3 sXY(this Vector3 v, float x, float y)
    {
        v.x = x;
        v.y = y;
        return v;
    }

    public static Vector3 pX(this Vector3 v, float x)
    {
        v.x += x;
        return v;
    }

    public static Vector3 pY(this Vector3 v, float y)
    {
        v.y += y;
        return v;
    }

    public static Vector3 pXY(this Vector3 v, float x, float y)
    {
        v.x += x;
        v.y += y;
        return v;
    }

    public static Color sA(this Color c, float a)
    {
        c.a = a;
        return c;
    }
}

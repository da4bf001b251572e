/*
 * Keeps a point gauge as a fraction from 0 to 1 of MaxPoint in a static field, so GetPoint and
 * UsePoint need no instance. Start zeroes it and, when GameDataManager holds a starting amount,
 * animates the bar up to that amount. FixedUpdate refills it while the game state is game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointTimer : MonoBehaviour
{
    public static float MaxPoint = 125.0f;

    public UIProgressBar pgb_Point;
    public UILabel txt_Point;
    /// <summary>
    /// Changing MaxPoint rescales every stored amount, since point holds a fraction: 0.5 is 62.5
    /// points at 125 and 125 points at 250.
    /// </summary>
    public float fMaxPoint
    {
        get { return MaxPoint; }
        set { MaxPoint = value; }
    }

    static float point;
    public float fPoint { set { point = value / MaxPoint; } }
    public float pointSpeed = 3;

    // Use this for initialization
    void Start()
    {
        if (MonoSingleton<GameDataManager>.inst.nSetPoint != 0.0f)
        {
            point = 0;
            Debug.Log("point? : " + point);
            StartCoroutine("GaugeUpdate");
        }
        else
        {
            point = 0.0f;
        }
    }

    IEnumerator GaugeUpdate()
    {
        int nUpdateGauge = 0;

        int nValue = (int)MonoSingleton<GameDataManager>.inst.nSetPoint;
        int nUpValue = 1;
        // Counts up 1 point per 0.01 s, or 5 above 50, until no more than one step remains. For 53
        // it shows 5, 10, up to 50, then 53 exactly.
        if (nValue > 50) nUpValue = 5;

        while (nValue > nUpValue)
        {
            yield return new WaitForSeconds(0.01f);
            nValue -= nUpValue;
            nUpdateGauge += nUpValue;
            txt_Point.text = nUpdateGauge.ToString();
            pgb_Point.value = nUpdateGauge / MaxPoint;
        }

        txt_Point.text = MonoSingleton<GameDataManager>.inst.nSetPoint.ToString();
        pgb_Point.value = MonoSingleton<GameDataManager>.inst.nSetPoint / MaxPoint;
        point += MonoSingleton<GameDataManager>.inst.nSetPoint / MaxPoint;
    }
    
    void FixedUpdate()
    {
        if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game) return;
        // Adds pointSpeed points per second, so an empty 125-point gauge fills in about 42 seconds
        // at 3 per second, then clamps at 1.
        point += (Time.deltaTime / MaxPoint * pointSpeed);

        if (point > 1.0f)
        {
            point = 1.0f;
        }
        pgb_Point.value = point;
        txt_Point.text = Mathf.FloorToInt(pgb_Point.value * MaxPoint).ToString();
    }

    public static float GetPoint()
    {
        return point * MaxPoint;
    }

    public static void UsePoint(float p)
    {
        // Converts the cost to a fraction and clamps both ways, so overspending stops at 0 and a
        // negative cost refills at most to full.
        point -= (p / MaxPoint);

        if (point < 0.0f)
        {
            point = 0.0f;
        }
        else if (point > 1.0f)
        {
            point = 1.0f;
        }
    }
}

/*
 * Works out tower x values from a span that runs from 6 units left of the front gate to the back
 * gate. TowerA's value is the span start plus half the distance, TowerB's the start plus a
 * quarter; each goes to sX on that tower's position.
 */
using UnityEngine;

public class CastleManager : MonoBehaviour
{
    public Transform tFrontGate;
    public Transform tBackGate;
    public Transform tTowerA;
    public Transform tTowerB;
    private float fDistance;
    public void CastleSetting()
    {
        fDistance = Vector2.Distance(new Vector2(tFrontGate.position.x - 6.0f, 0), new Vector2(tBackGate.position.x, 0));
        Debug.Log("fDistance ? : "+fDistance);
        Debug.Log("tFrontGate.Position.X ? : " + tFrontGate.position.x + ",   tBackGate.position.x : "+ tBackGate.position.x);
        // Example: front x 0 and back x 10 give start -6 and distance 16, so TowerA's value is 2
        // and TowerB's is -2.
        tTowerA.position = tTowerA.position.sX(tFrontGate.position.x - 6.0f + fDistance/2);
        tTowerB.position = tTowerB.position.sX(tFrontGate.position.x - 6.0f + fDistance / 4);
    }
}

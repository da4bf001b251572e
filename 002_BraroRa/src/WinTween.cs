/*
 * Plays the winning-screen animation each time the object is enabled, on a timeline: at 0.1 s the
 * axes and horns scale and slide in, at 0.4 s they rotate, at 0.5 s the helm scales, at 0.6 s the
 * text scales, and at 1.1 s the helm and text switch to endless pulses.
 */
using UnityEngine;
using System.Collections;

public class WinTween : MonoBehaviour
{
    public GameObject AxeLeft, AxeRight, HornLeft, HornRight, Helm, Text;
    void OnEnable()
    {
        // Started by name, so this string must match the coroutine method's name.
        StartCoroutine("Event");
    }

    private IEnumerator Event()
    {
        yield return new WaitForSeconds(0.1f);
        AxeLeft.GetComponent<TweenScale>().PlayForward();
        AxeLeft.GetComponent<TweenPosition>().PlayForward();
        AxeRight.GetComponent<TweenScale>().PlayForward();
        AxeRight.GetComponent<TweenPosition>().PlayForward();
        HornLeft.GetComponent<TweenScale>().PlayForward();
        HornLeft.GetComponent<TweenPosition>().PlayForward();
        HornRight.GetComponent<TweenScale>().PlayForward();
        HornRight.GetComponent<TweenPosition>().PlayForward();

        yield return new WaitForSeconds(0.3f);
        AxeLeft.GetComponent<TweenRotation>().PlayForward();
        AxeRight.GetComponent<TweenRotation>().PlayForward();
        HornLeft.GetComponent<TweenRotation>().PlayForward();
        HornRight.GetComponent<TweenRotation>().PlayForward();

        yield return new WaitForSeconds(0.1f);
        Helm.GetComponent<TweenScale>().PlayForward();

        yield return new WaitForSeconds(0.1f);
        Text.GetComponent<TweenScale>().PlayForward();

        yield return new WaitForSeconds(0.5f);
        // The helm tween is reused with a 1.2 target, a one-second duration and PingPong style;
        // these settings stay on the component for any later enable.
        Helm.GetComponent<TweenScale>().to = Vector3.one * 1.2f;
        Helm.GetComponent<TweenScale>().duration = 1f;
        Helm.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
        Helm.GetComponent<TweenScale>().PlayForward();
        Text.GetComponent<TweenScale>().to = Vector3.one * 1.1f;
        Text.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
        Text.GetComponent<TweenScale>().PlayForward();
    }
}

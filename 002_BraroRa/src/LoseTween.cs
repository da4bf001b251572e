/*
 * Plays the losing-screen animation each time the object is enabled: the horns scale and slide in,
 * then the sword enters while the horns rotate, then the helm and text scale up, and the text
 * finally pulses.
 */
using UnityEngine;
using System.Collections;

public class LoseTween : MonoBehaviour
{
    public GameObject HornLeft, HornRight, Sword,Helm,Text;
    void OnEnable()
    {
        // Started by name, so this string must match the coroutine method's name.
        StartCoroutine("Event");
    }

    private IEnumerator Event()
    {
        yield return new WaitForSeconds(0.1f);
        HornLeft.GetComponent<TweenScale>().PlayForward();
        HornLeft.GetComponent<TweenPosition>().PlayForward();
        HornRight.GetComponent<TweenScale>().PlayForward();
        HornRight.GetComponent<TweenPosition>().PlayForward();

        yield return new WaitForSeconds(0.3f);
        Sword.GetComponent<TweenScale>().PlayForward();
        Sword.GetComponent<TweenPosition>().PlayForward();
        HornLeft.GetComponent<TweenRotation>().PlayForward();
        HornRight.GetComponent<TweenRotation>().PlayForward();

        yield return new WaitForSeconds(0.1f);
        Helm.GetComponent<TweenScale>().PlayForward();

        yield return new WaitForSeconds(0.1f);
        Text.GetComponent<TweenScale>().PlayForward();

        yield return new WaitForSeconds(0.5f);
        // At 1.1 s in, the text tween is retargeted to 1.1 scale and set to PingPong for an
        // endless pulse.
        Text.GetComponent<TweenScale>().to = Vector3.one * 1.1f;
        Text.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
        Text.GetComponent<TweenScale>().PlayForward();
    }
}

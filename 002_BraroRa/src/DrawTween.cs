/*
 * Plays a staged intro animation each time the object is enabled: the two axes scale and slide in,
 * then the helm and the text scale up, and after a pause the axes and text switch to endless
 * ping-pong tweens.
 */
using UnityEngine;
using System.Collections;

public class DrawTween : MonoBehaviour
{
    public GameObject AxeLeft, AxeRight, Helm, Text;
    void OnEnable()
    {
        // The coroutine is started by its name string, so renaming Event without updating this
        // string stops the animation.
        StartCoroutine("Event");
    }

    private IEnumerator Event()
    {
        yield return new WaitForSeconds(0.1f);
        AxeLeft.GetComponent<TweenScale>().PlayForward();
        AxeLeft.GetComponent<TweenPosition>().PlayForward();
        AxeRight.GetComponent<TweenScale>().PlayForward();
        AxeRight.GetComponent<TweenPosition>().PlayForward();

        yield return new WaitForSeconds(0.3f);
        Helm.GetComponent<TweenScale>().PlayForward();

        yield return new WaitForSeconds(0.1f);
        Text.GetComponent<TweenScale>().PlayForward();

        yield return new WaitForSeconds(0.5f);
        // At 1.0 s in, the axes tween again from a new start point in PingPong style; these edits
        // stay on the components for any later enable.
        AxeLeft.GetComponent<TweenPosition>().from = AxeLeft.transform.localPosition.sX(-90f);
        AxeRight.GetComponent<TweenPosition>().from = AxeLeft.transform.localPosition.sX(100f);
        AxeLeft.GetComponent<TweenPosition>().style = UITweener.Style.PingPong;
        AxeRight.GetComponent<TweenPosition>().style = UITweener.Style.PingPong;
        AxeLeft.GetComponent<TweenPosition>().PlayForward();
        AxeRight.GetComponent<TweenPosition>().PlayForward();

        // The text tween is retargeted to 1.1 times unit scale and set to PingPong, giving an
        // endless pulse.
        Text.GetComponent<TweenScale>().to = Vector3.one * 1.1f;
        Text.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
        Text.GetComponent<TweenScale>().PlayForward();
    }

}

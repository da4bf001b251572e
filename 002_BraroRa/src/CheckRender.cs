/*
 * Passes a TargetTracker's found and removed targets on to those objects as OnRender and OffRender
 * messages. It subscribes only while enabled, and receivers may ignore the message.
 */
using UnityEngine;
using TargetPro;

public class CheckRender : MonoBehaviour
{
    public TargetTracker tTracker;

    void OnEnable()
    {
        tTracker.OnFindTarget += RenderOn;
        tTracker.OnRemoveTarget += RenderOff;
    }
    void OnDisable()
    {
        tTracker.OnFindTarget -= RenderOn;
        tTracker.OnRemoveTarget -= RenderOff;
    }

    void RenderOn(GameObject go)
    {
        go.SendMessage("OnRender", SendMessageOptions.DontRequireReceiver);
    }
    void RenderOff(GameObject go)
    {
        go.SendMessage("OffRender", SendMessageOptions.DontRequireReceiver);
    }
}

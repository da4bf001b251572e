/*
 * Moves an orthographic camera along x to follow a target and shifts five image layers at
 * different rates to give a parallax effect. Following happens only while the target's x lies
 * between 0 and an end point 20 units before the enemy respawner, reread every frame. A static
 * punch-scale tween briefly changes the zoom.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    public Transform tTarget;
    public Transform backImage;
    public Transform back2Image;
    public Transform back3Image;
    public Transform back4Image;
    public Transform frontImage;
    public Camera myCam;
    public float fEndPoint = 50.0f;
    public float fBackImageSpeed = 0.8f;
    public float fBack2ImageSpeed = 0.5f;
    public float fBack3ImageSpeed = 0.3f;
    public float fBack4imageSpeed = 0.2f;
    public float fFrontImageSpeed = 1.3f;

    Vector3 vTargetPosition;
    Vector3 vTargetDirection;
    static float fTweenTimer = 0.0f;

    void LateUpdate()
    {
        fEndPoint = MonoSingleton<GameInterface>.inst.managerEnemyRespawner.respawnPosition.x - 20;

        if (tTarget.position.x > 0)
        {
            if (tTarget.position.x < fEndPoint)
            {
                // The offset is camera minus target, taken before the camera moves. For example, a
                // camera at 10 and a target at 12 give -2, so a layer with speed 0.8 moves -0.8 ×
                // Time.deltaTime this frame.
                vTargetDirection = myCam.transform.position - tTarget.position;

                vTargetDirection.y = 0;
                vTargetDirection.z = 0;

                backImage.position += vTargetDirection * fBackImageSpeed * Time.deltaTime * 0.5f;

                if(back2Image != null)
                    back2Image.position += vTargetDirection * fBack2ImageSpeed * Time.deltaTime * 0.5f;

                back3Image.position += vTargetDirection * fBack3ImageSpeed * Time.deltaTime * 0.5f;
                back4Image.position += vTargetDirection * fBack4imageSpeed * Time.deltaTime * 0.5f;

                frontImage.position += vTargetDirection * fFrontImageSpeed * Time.deltaTime * 0.5f;

                vTargetPosition.x = tTarget.position.x;
                vTargetPosition.y = myCam.transform.position.y;
                vTargetPosition.z = -200;

                myCam.transform.position = vTargetPosition;
            }
        }

        if (isTween)
        {
            fTweenTimer += Time.deltaTime;
            if (fTweenTimer > 0.5f)
            {
                isTween = false;
                myCam.orthographicSize = 20 ;
            }
            myCam.orthographicSize = 20 + (1 - myCam.transform.localScale.x);
        }
    }
    static bool isTween = false;
    /// <summary>
    /// Resets the shared timer, stops any running iTween on the main camera and punches its x scale
    /// for 0.5 s. Meanwhile LateUpdate maps scale to orthographicSize: a scale of 1.3 gives 20 + (1
    /// - 1.3) = 19.7.
    /// </summary>
    public static void CameraScaleTween()
    {
        fTweenTimer = 0;
        isTween = true;
        iTween.Stop(Camera.main.gameObject);
        iTween.PunchScale(Camera.main.gameObject, iTween.Hash("x", 1.0f, "time", 0.5f));
    }
}

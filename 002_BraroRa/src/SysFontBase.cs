/*
 * Sets this object's scale from the camera's orthographic size, recalculating only when that size
 * or the camera's pixel width or height changes; it also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SysFontBase : MonoBehaviour
{
    public Camera cam;


    Transform _transform;

    float _lastOrthographicSize;
    float _lastPixelWidth;
    float _lastPixelHeight;

    /// <summary>
    /// Multiplier applied to both the X and Y scale.
    /// </summary>
    float _MyScale_ = 0.8f;

    void Awake()
    {
        _transform = transform;
    }
	
    // Update is called once per frame
	void Update ()
    {
        // Until a camera is set, each frame tries the main camera.
        if ( cam == null )
            cam = Camera.main;
        if ( cam != null )
        {
            if ( (cam.orthographicSize != _lastOrthographicSize) ||
                 (cam.pixelWidth != _lastPixelWidth) ||
                 (cam.pixelHeight != _lastPixelHeight ) )
            {
                // X and Y always come out equal because 0.5625/1080 equals 1/1920; for example,
                // orthographic size 5 gives about 0.00417 on each. Z is kept as it was.
                _transform.localScale = new Vector3( cam.orthographicSize * 2000 * 0.5625f / 1080 / 1000 * _MyScale_, cam.orthographicSize * 2000 / 1920 / 1000 * _MyScale_, _transform.localScale.z );
                _lastOrthographicSize = cam.orthographicSize;
                _lastPixelWidth = cam.pixelWidth;
                _lastPixelHeight = cam.pixelHeight;
            }
        }
    }
}

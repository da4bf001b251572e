// The game's VirtualJoystick, missing from the source and written from its caller (PlayerMovement): an
// on-screen stick. While the pointer is held, InputDirection is the unit vector from the stick's screen
// position toward the pointer (z = 0); otherwise it is zero.
using System;
using UnityEngine;

public class VirtualJoystick : MonoBehaviour
{
    public Vector3 InputDirection;

    void Update()
    {
        InputDirection = Vector3.zero;
        if (!Input.GetMouseButton(0))
            return;

        Vector3 offset = Input.mousePosition - Camera.main.WorldToScreenPoint(transform.position);
        offset.z = 0f;
        if (offset.sqrMagnitude > 0f)
        {
            InputDirection = offset * (1f / (float)Math.Sqrt(offset.sqrMagnitude));
        }
    }
}

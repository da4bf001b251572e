using UnityEngine;

public class PlayerMovement : MonoBehaviour {

    public VirtualJoystick joystick;
    Rigidbody rigid;
	// Use this for initialization
	void Start () 
    {
        rigid = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () 
    {
	    // Force is scaled by deltaTime, so the push per second stays the same at any frame rate.
	    rigid.AddForce( joystick.InputDirection * speed * Time.deltaTime );
	}

    public float speed = 150.0f;
}

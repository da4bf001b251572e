/*
 * Plays looping music and scrolls a text transform from a start position to an end position. The
 * scroll runs faster while the mouse is held. When the scroll finishes, a touch prompt appears and
 * a click loads the "_main" scene.
 */
using UnityEngine;

public class EndingManager : MonoBehaviour 
{
    public Transform tText;	
	public Vector3 vStartPosition;
	public Vector3 vEndPosition;
	public float fSpeed = 0;
	public GameObject go_TouchScreen;
	private float timer = 0;
	private AudioSource source_BGM;
	public AudioClip clip_BGM;
	void OnEnable()
	{
		if(source_BGM == null)
		{
			source_BGM = gameObject.AddComponent<AudioSource>();
		}
		source_BGM.playOnAwake = false;
		source_BGM.loop = true;
		SoundPlayManager.playClip(source_BGM, clip_BGM);
		// Resetting the timer makes the scroll start over each time the object is enabled.
		timer = 0;
	}
	
	void Update()
	{
		if(timer < 1)
		{	
			if(Input.GetMouseButton(0))
			{
				fSpeed = 0.15f;
			}
			else
			{
				fSpeed = 0.03f;
			}
			
			// At 0.03 per second the scroll takes about 33 s, and holding the button at 0.15 cuts
			// it to about 6.7 s.
			timer += Time.deltaTime * fSpeed;
			tText.position = Vector3.Lerp(vStartPosition, vEndPosition, timer);

			if(timer >= 1)
			{
				go_TouchScreen.SetActive(true);
			}	
		}
		else
		{
			if(Input.GetMouseButtonDown(0))
			{
				Application.LoadLevel("_main");
			}
		}
	}
}

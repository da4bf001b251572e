/*
 * Plays one-time story cutscenes and the final ending over the current scene. In the "DRAGON"
 * scene OnEnable just turns the object off. Otherwise it matches the decrypted stage against
 * stages 20 to 90 in steps of 10, saves that stage's story number under the PlayerPrefs key
 * "StoryNum" and starts its coroutine by name, skipping it when the saved number already matches.
 * Stage 99 starts ENDING only while the win effect is shown, and any other stage disables the
 * object at once. Each story coroutine slides in two characters with bubbles, arms the exit
 * button, then disables the object after a fixed wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
public class Cross_Story : MonoBehaviour
{
	public GameObject Black;
	/// <summary>
	/// Each story uses a root object, two TweenPosition characters played forward to slide in, and
	/// one TweenScale bubble for each.
	/// </summary>
	public GameObject go_Story1;
	public TweenPosition Story1_Object1;
	public TweenPosition Story1_Object2;
	public TweenScale Story1_Object1_Bubble;
	public TweenScale Story1_Object2_Bubble;
	public GameObject go_Story31;
	public TweenPosition Story31_Object1;
	public TweenPosition Story31_Object2;
	public TweenScale Story31_Object1_Bubble;
	public TweenScale Story31_Object2_Bubble;
	public GameObject go_Story2;
	public TweenPosition Story2_Object1;
	public TweenPosition Story2_Object2;
	public TweenScale Story2_Object1_Bubble;
	public TweenScale Story2_Object2_Bubble;
	public GameObject go_Story51;
	public TweenPosition Story51_Object1;
	public TweenPosition Story51_Object2;
	public TweenScale Story51_Object1_Bubble;
	public TweenScale Story51_Object2_Bubble;
	public GameObject go_Story3;
	public TweenPosition Story3_Object1;
	public TweenPosition Story3_Object2;
	public TweenScale Story3_Object1_Bubble;
	public TweenScale Story3_Object2_Bubble;
	public GameObject go_Story71;
	public TweenPosition Story71_Object1;
	public TweenPosition Story71_Object2;
	public TweenScale Story71_Object1_Bubble;
	public TweenScale Story71_Object2_Bubble;
	public GameObject go_Story4;
	public TweenPosition Story4_Object1;
	public TweenPosition Story4_Object2;
	public TweenScale Story4_Object1_Bubble;
	public TweenScale Story4_Object2_Bubble;
	public GameObject go_Story91;
	public TweenPosition Story91_Object1;
	public TweenPosition Story91_Object2;
	public TweenScale Story91_Object1_Bubble;
	public TweenScale Story91_Object2_Bubble;

	public GameObject go_Ending;
	public GameObject go_BigBoss;
	public TweenScale BigBoss_Bubble;
	public GameObject go_Portal;
	public GameObject go_Dad;
	public TweenPosition Ending_Object;
	public TweenScale Ending_Bubble;

	/// <summary>
	/// The BlackFade tweens, held under BLACK_FADE, run forward to cover the screen and in reverse
	/// to uncover it.
	/// </summary>
	public GameObject BLACK_FADE;
	public TweenPosition[] BlackFade;
	public GameObject ENDING_STORY;
	public TweenPosition tp_ENDING_Label;
	public SkeletonAnimation sa_LOGO_Ko;
	public SkeletonAnimation sa_LOGO_En;
	/// <summary>
	/// ENDING sets this at runtime to the Korean or the English logo.
	/// </summary>
	public SkeletonAnimation sa_LOGO;
	public UILabel[] Label_Comingsoon;
	public UIEventListener Btn_StoryExit;


	void OnEnable()
	{
		if(Application.loadedLevelName == "DRAGON"){
			gameObject.SetActive(false);
			return;
		}
		// Only the last story shown is saved, so a story replays on its stage only after a
		// different one has played.
		int playstory = PlayerPrefs.GetInt("StoryNum",0);
		int currentstage =int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());

		if(currentstage == 20 && playstory!=1)
		{
			PlayerPrefs.SetInt("StoryNum",1);
			PlayerPrefs.Save();
			StartCoroutine("Story1_Start");
		}else if(currentstage == 30 && playstory!=31)
		{
			PlayerPrefs.SetInt("StoryNum",31);
			PlayerPrefs.Save();
			StartCoroutine("Story31_Start");
		}
		else if(currentstage == 40 && playstory!=2)
		{
			PlayerPrefs.SetInt("StoryNum",2);
			PlayerPrefs.Save();
			StartCoroutine("Story2_Start");
		}else if(currentstage == 50 && playstory!=51)
		{
			PlayerPrefs.SetInt("StoryNum",51);
			PlayerPrefs.Save();
			StartCoroutine("Story51_Start");
		}
		else if(currentstage == 60 && playstory!=3)
		{

			PlayerPrefs.SetInt("StoryNum",3);
			PlayerPrefs.Save();
			StartCoroutine("Story3_Start");
		}else if(currentstage == 70 && playstory!=71)
		{
			PlayerPrefs.SetInt("StoryNum",71);
			PlayerPrefs.Save();
			StartCoroutine("Story71_Start");
		}
		else if(currentstage == 80 && playstory!=4)
		{
			PlayerPrefs.SetInt("StoryNum",4);
			PlayerPrefs.Save();
			StartCoroutine("Story4_Start");
		}else if(currentstage == 90 && playstory!=91)
		{
			PlayerPrefs.SetInt("StoryNum",91);
			PlayerPrefs.Save();
			StartCoroutine("Story91_Start");
		}else if(currentstage == 99 && MonoSingleton<GameInterface>.inst.winEffect.gameObject.activeSelf)
		{
			// The ending saves no story number, so it runs every time this object is enabled at
			// stage 99 while the win effect is showing.
			StartCoroutine("ENDING");
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Timeline: character one at 0.1 s, its bubble at 0.7 s, character two at 3.7 s, its bubble
	/// and the exit button at 4.2 s, and self-disable at 10.2 s.
	/// </summary>
	IEnumerator Story1_Start()
	{
		Black.SetActive(true);
		go_Story1.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		Story1_Object1.PlayForward();
		yield return new WaitForSeconds(0.6f);
		Story1_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(3f);
		Story1_Object2.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Story1_Object2_Bubble.PlayForward();
		// The exit button works only once both bubbles are up.
		Btn_StoryExit.onClick = ExitClick;
		yield return new WaitForSeconds(6f);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same timeline as Story1_Start, using this story's objects.
	/// </summary>
	IEnumerator Story31_Start()
	{
		Black.SetActive(true);
		go_Story31.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		Story31_Object1.PlayForward();
		yield return new WaitForSeconds(0.6f);
		Story31_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(3f);
		Story31_Object2.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Story31_Object2_Bubble.PlayForward();
		Btn_StoryExit.onClick = ExitClick;
		yield return new WaitForSeconds(6f);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same timeline as Story1_Start, using this story's objects.
	/// </summary>
	IEnumerator Story2_Start()
	{
		Black.SetActive(true);
		go_Story2.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		Story2_Object1.PlayForward();
		yield return new WaitForSeconds(0.6f);
		Story2_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(3f);
		Story2_Object2.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Story2_Object2_Bubble.PlayForward();
		Btn_StoryExit.onClick = ExitClick;
		yield return new WaitForSeconds(6f);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same timeline as Story1_Start, using this story's objects.
	/// </summary>
	IEnumerator Story51_Start()
	{
		Black.SetActive(true);
		go_Story51.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		Story51_Object1.PlayForward();
		yield return new WaitForSeconds(0.6f);
		Story51_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(3f);
		Story51_Object2.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Story51_Object2_Bubble.PlayForward();
		Btn_StoryExit.onClick = ExitClick;
		yield return new WaitForSeconds(6f);
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Shortens the middle wait to 2 s and hides the first bubble as the second appears. At 5.2 s
	/// it swaps the first bubble's text to the "STORY5_3" string and shows it again, then disables
	/// at 8.7 s.
	/// </summary>
	IEnumerator Story3_Start()
	{
		Black.SetActive(true);
		go_Story3.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		Story3_Object1.PlayForward();
		yield return new WaitForSeconds(0.6f);
		Story3_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(2f);
		Story3_Object2.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Story3_Object2_Bubble.PlayForward();
		Story3_Object1_Bubble.PlayReverse();
		yield return new WaitForSeconds(2f);
		Btn_StoryExit.onClick = ExitClick;
		Story3_Object1_Bubble.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("STORY5_3");
		Story3_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(3.5f);
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Same timeline as Story1_Start, using this story's objects.
	/// </summary>
	IEnumerator Story71_Start()
	{
		Black.SetActive(true);
		go_Story71.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		Story71_Object1.PlayForward();
		yield return new WaitForSeconds(0.6f);
		Story71_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(3f);
		Story71_Object2.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Story71_Object2_Bubble.PlayForward();
		Btn_StoryExit.onClick = ExitClick;
		yield return new WaitForSeconds(6f);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Like Story1_Start but with a 2 s middle wait, so the exit button arms at 3.2 s and the
	/// object disables at 9.2 s.
	/// </summary>
	IEnumerator Story4_Start()
    {
		Black.SetActive(true);
		go_Story4.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		Story4_Object1.PlayForward();
		yield return new WaitForSeconds(0.6f);
		Story4_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(2f);
		Story4_Object2.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Story4_Object2_Bubble.PlayForward();
		Btn_StoryExit.onClick = ExitClick;
		yield return new WaitForSeconds(6f);
        gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Same timeline as Story1_Start, using this story's objects.
	/// </summary>
	IEnumerator Story91_Start()
	{
		Black.SetActive(true);
		go_Story91.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		Story91_Object1.PlayForward();
		yield return new WaitForSeconds(0.6f);
		Story91_Object1_Bubble.PlayForward();
		yield return new WaitForSeconds(3f);
		Story91_Object2.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Story91_Object2_Bubble.PlayForward();
		Btn_StoryExit.onClick = ExitClick;
		yield return new WaitForSeconds(6f);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows go_BigBoss, go_Portal and go_Dad in turn, turns the win effect off and fades to black.
	/// It then swaps to ENDING_STORY with the localized logo, moves the label, fades in the logo
	/// and the coming-soon labels, and loads the "WORLD" scene.
	/// </summary>
	IEnumerator ENDING()
	{
		go_Ending.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		go_BigBoss.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		BigBoss_Bubble.PlayForward();
		yield return new WaitForSeconds(2f);
		go_Portal.SetActive(true);
		yield return new WaitForSeconds(1f);
		go_Dad.SetActive(true);
		yield return new WaitForSeconds(1f);
		Ending_Object.PlayForward();
		yield return new WaitForSeconds(0.5f);
		Ending_Bubble.PlayForward();
		yield return new WaitForSeconds(4f);
		MonoSingleton<GameInterface>.inst.winEffect.EndingOff();
		yield return new WaitForSeconds(2f);
		BLACK_FADE.SetActive(true);

		for(int i=0;i<BlackFade.Length;i++){
			BlackFade[i].PlayForward();
		}
		yield return new WaitForSeconds(2f);
		go_Ending.SetActive(false);
		ENDING_STORY.SetActive(true);

		if( Localization.Get("Language") == "Korean" ){
			sa_LOGO = sa_LOGO_Ko;
		}else{
			sa_LOGO = sa_LOGO_En;
		}
		sa_LOGO.gameObject.SetActive(true);
		// The logo starts fully transparent so that the later loop can fade it in.
		sa_LOGO.skeleton.a = 0;

		// Reversing the fade tweens uncovers the screen, which now shows ENDING_STORY instead of
		// go_Ending.
		for(int i=0;i<BlackFade.Length;i++){
			BlackFade[i].PlayReverse();
		}
		yield return new WaitForSeconds(1f);
		BLACK_FADE.SetActive(false);
		tp_ENDING_Label.PlayForward();
		yield return new WaitForSeconds(7f);
		// Alpha is i/19, rising from 0 to exactly 1 over 20 steps of 0.04 s, about 0.8 s in all.
		for(int i=0; i<20; i++){
			sa_LOGO.skeleton.a =(float) i/19;
			yield return new WaitForSeconds(.04f);
		}
		for(int i=0; i<20; i++){
			for(int j=0; j<Label_Comingsoon.Length; j++){
				// Only alpha changes; each label keeps its RGB.
				Label_Comingsoon[j].color = new Color(Label_Comingsoon[j].color.r, Label_Comingsoon[j].color.g, Label_Comingsoon[j].color.b, (float)i/19);
			}
			yield return new WaitForSeconds(.04f);
		}
		yield return new WaitForSeconds(5f);
		
		MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD");
	}

	/// <summary>
	/// Stops the named story coroutines. Deactivating the object also halts every coroutine running
	/// on this behaviour, including Story31, Story51, Story71 and Story91.
	/// </summary>
	public void ExitClick(GameObject go)
	{
		StopCoroutine("Story1_Start");
		StopCoroutine("Story2_Start");
		StopCoroutine("Story3_Start");
		StopCoroutine("Story4_Start");
		gameObject.SetActive(false);
	}
}

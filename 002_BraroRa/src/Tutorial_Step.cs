using UnityEngine;

/// <summary>
/// TutorialManager's page of the stage-0 battle: a tap on btn_Next moves a step the code waits on
/// (Tutorial_State) to the next. Steps 4 and 8 stop time; the tap back to play (7, 10) resumes it at
/// the tutorial's x2 speed, and the tap to 7, the first shot, starts the wave. Step 50 (the castle
/// hit) goes back to the step it saved. The page ends the tutorial at step 36.
/// </summary>
public class Tutorial_Step : MonoBehaviour {

	public tk2dUIItem btn_Next;

	void OnEnable () {
		btn_Next.OnClick += OnNext;
	}

	void OnDisable () {
		btn_Next.OnClick -= OnNext;
	}

	void Update () {
		if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 36)
			TutorialManager.inst.TutorialEnd();
	}

	void OnNext () {
		GameDataManager data = MonoSingleton<GameDataManager>.inst;
		int step = data.Tutorial_State;
		// The code moves steps 0, 3, 7, 10 and 13 on itself, and from 17 the odd ones (RespawnButton).
		if (step == 0 || step == 3 || step == 7 || step == 10 || step == 13 || step >= 17 && step % 2 == 1 || step == 36)
			return;
		if (step == 50) {
			data.Tutorial_State = data.Tutorial_State_Backup;
			return;
		}
		data.Tutorial_State++;
		if (data.Tutorial_State == 7 || data.Tutorial_State == 10)
			Time.timeScale = 1.3f;
		if (data.Tutorial_State == 7)
			MonoSingleton<GameInterface>.inst.Enemy_Respawn_Start();
	}
}

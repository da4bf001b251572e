/*
 * Awake activates one theme object chosen by the current stage modulo 5, so stage 12 picks index
 * 2; stages at or below 0 use the first.
 */
using UnityEngine;

public class Cross_ThemeManager : MonoBehaviour {

	public GameObject[] ThemeObject;

	void Awake()
	{
		Debug.Log(" ((int.Parse(GameDataManager.inst.GetCurrentStage().Descryption())/10)%5) : " + (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption())/10)%5);
		if(int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) <= 0)
		{
			ThemeObject[0].SetActive(true);
		}
		else
		{
			ThemeObject[int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption())%5].SetActive(true);
		}
	}

}

/*
 * Tracks the castle's health. Start sets it to twice the decrypted maximum HP. Each Hit lowers it,
 * refreshes the three HP bars and flashes a warning tween, and once health reaches zero it drives
 * the defeat. On tutorial stage "0" outside dragon mode, hits cost no health and instead move the
 * tutorial to state 50. Defeat in a normal stage raises the saved death counters and plays the
 * castle blood effect; in dragon mode it starts the dragon game-over coroutine.
 */
using UnityEngine;
using System.Collections;

public class PlayerGateManager : MonoBehaviour {
	public UISprite CastleSprite;
	public UIProgressBar ngui_pgb_HP;
	public UIProgressBar ngui_warning_pgb_HP;
	public tk2dUIProgressBar pgb_HP;
	
	public int hp;					// 체력
	int maxHp;
	
	public TweenPosition Warning;

	void Start () {
		maxHp =  int.Parse(MonoSingleton<GameInterface>.inst.managerPlayer.mData.dataMaxHP.Descryption()) * 2; // 최대 체력
		hp = maxHp;
	}

	/// <summary>
	/// Slides the warning in, holds it for one second of scaled time, then slides it back. Hit
	/// stops and restarts it by name, so repeated hits restart the hold instead of stacking.
	/// </summary>
	IEnumerator WarningShow()
	{
		Warning.PlayForward();
		yield return new  WaitForSeconds(1.0f);
		Warning.PlayReverse();
	}

	public void Hit(int damage) // 공격 당했을 때.
	{
		if(!MonoSingleton<GameDataManager>.inst.isDragonMode)
		{
			if(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption() == "0")
			{
				// The tutorial state is backed up only while the backup is 0, so a later hit won't
				// overwrite the stored state with 50.
				if(MonoSingleton<GameDataManager>.inst.Tutorial_State_Backup == 0)
				{
					MonoSingleton<GameDataManager>.inst.Tutorial_State_Backup = MonoSingleton<GameDataManager>.inst.Tutorial_State;
					MonoSingleton<GameDataManager>.inst.Tutorial_State = 50;
				}
				
				hp = hp;
			}
			else
				hp -= damage;
		}
		else
			hp -= damage;

		pgb_HP.gameObject.SetActive(true);
		pgb_HP.GetComponent<HpViewer>().OnView();
		// The bars show the remaining fraction; for example, maxHp 200 and hp 150 give 0.75.
		pgb_HP.Value = (float)hp / maxHp;
		ngui_pgb_HP.value = (float)hp / maxHp;
		ngui_warning_pgb_HP.value = (float)hp / maxHp;
		CastleSprite.color = Color.white;
		
		StopCoroutine("WarningShow");
		StartCoroutine("WarningShow");

		// 성이 파괴 됐을 때.
		if(hp <= 0)
		{
			MonoSingleton<AdmobManager>.inst.Banner_Hide2();
			// game State == game
			if(MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)  
			{
				if(MonoSingleton<GameDataManager>.inst.isDragonMode)
				{
                    MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.lose;
					StartCoroutine(MonoSingleton<GameInterface>.inst.DragonGameOverEvent());
				}else
				{
					// The counters are saved before the state switches to lose, so this block runs
					// once per defeat; later hits at zero health land in the lose branch below.
					PlayerPrefs.SetInt("ContinueFail", PlayerPrefs.GetInt("ContinueFail", 0) + 1);
					
					MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.isCastleDestroy = true;
					MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.gameObject.SetActive(true);
					MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.OnEffect(0, false);
					
					PlayerPrefs.SetInt("nDieCount", PlayerPrefs.GetInt("nDieCount", 0) + 1);
					PlayerPrefs.SetInt("WaveDie", PlayerPrefs.GetInt("WaveDie", 0) + 1);
					PlayerPrefs.SetInt("nMaxDieCount", PlayerPrefs.GetInt("nMaxDieCount", 0) + 1);
					PlayerPrefs.Save();
					
                    MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.lose;
				}
			}
			// 여기서 보여질 때는 game state 가 lose 일 때.
			else if(MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
			{
				if(MonoSingleton<GameDataManager>.inst.isDragonMode)
				{
                    MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.lose;
					StartCoroutine(MonoSingleton<GameInterface>.inst.DragonGameOverEvent());
				}else
				{
					// The blood effect is started again only if it isn't already showing, so extra
					// hits after defeat don't restart it.
					if(!MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.gameObject.activeSelf)
					{
						MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.isCastleDestroy = true;
						MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.gameObject.SetActive(true);
						MonoSingleton<GameInterface>.inst.managerPlayer.eff_Blood.OnEffect(0, false);
					}
				}
			}			
		}
	}
}

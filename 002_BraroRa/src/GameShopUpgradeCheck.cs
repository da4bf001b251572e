/*
 * After the shop closes, refreshes every unit button, every tower and the skill manager, then sets
 * the player label to the stored level plus one.
 */
using UnityEngine;

public class GameShopUpgradeCheck : MonoBehaviour
{
	public RespawnButton[] UnitButton;

	public Player_Castle[] TowerScripts;

	public void UpgradeCheck()
	{
		for (int i = 0; i < UnitButton.Length; i++)
		{
			UnitButton[i].UpgradeCheck();
		}
		for (int j = 0; j < TowerScripts.Length; j++)
		{
			TowerScripts[j].UpgradeCheck();
		}
		MonoSingleton<SkillManager>.inst.UpgradeCheck();
		MonoSingleton<_GameUIManager>.inst.Label_Player.text = "Lv." + (int.Parse(CharacterStats.GetLevel("player".Encryption()).Descryption()) + 1);
	}
}

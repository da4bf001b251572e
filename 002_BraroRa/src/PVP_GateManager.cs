/*
 * Tracks the hit points of one PVP castle, mirrors them on two progress bars, and ends the match
 * when the castle falls. Hit lowers hp and refreshes the bars. Once hp reaches zero during play,
 * it sets the PVP_GameInterface state to win or lose, depending on which side owns the castle.
 * csResult then updates the shared match record in GameDataManager, saves it to PlayerPrefs and
 * submits a rank score through NetworkManager.
 */
using UnityEngine;

using System;

using static NetworkStringKeys;

public class PVP_GateManager : MonoBehaviour
{
    public enum PVP_Castle
    {
        none=-1,
        MyUnit,
        EnemyUnit,
    }

    //인스턴스 변수
    public PVP_Castle ePVP = PVP_Castle.none;

    public UISprite CastleSprite;
    public UIProgressBar ngui_pgb_HP;

    public tk2dUIProgressBar pgb_HP;

    public int hp;
    int maxHp;
    //메서드
    void Start()
    {
        // Every castle starts at 200 hp.
        maxHp = int.Parse("100") * 2;
        hp = maxHp;
    }

    public void Hit(int damage)
    {
        hp -= damage;

        pgb_HP.gameObject.SetActive(true);
        pgb_HP.GetComponent<HpViewer>().OnView();

        // The bars show hp as a fraction of maxHp, e.g. 150 of 200 gives 0.75.
        pgb_HP.Value = (float)hp / maxHp;
        ngui_pgb_HP.value = (float)hp / maxHp;
        CastleSprite.color = Color.white;

        // Checking for the game state lets only the first fatal hit record a result, because the
        // branches below move the state off game.
        if(hp <= 0 && MonoSingleton<PVP_GameInterface>.inst.gameState == PVP_GAMESTATE.game)
        {
            if (ePVP == PVP_Castle.MyUnit)
            {
                csResult(2);
                MonoSingleton<PVP_GameInterface>.inst.gameState = PVP_GAMESTATE.lose;
                MonoSingleton<PVP_GameInterface>.inst.goFAIL.SetActive(true);
            }
            else 
            {
                csResult(0);
                MonoSingleton<PVP_GameInterface>.inst.gameState = PVP_GAMESTATE.win;
                MonoSingleton<PVP_GameInterface>.inst.goWIN.SetActive(true);
            }
        }
    }

    /// <summary>
    /// nValue 0 adds a win, 1 a draw and anything else a loss, while index 0 counts every match.
    /// </summary>
    private void csResult(int nValue)
    {
        MonoSingleton<GameDataManager>.inst.nRecord[0]++;
        if(nValue == 0)     MonoSingleton<GameDataManager>.inst.nRecord[1]++;
        else if(nValue == 1)    MonoSingleton<GameDataManager>.inst.nRecord[2]++;
        else MonoSingleton<GameDataManager>.inst.nRecord[3]++;

        MonoSingleton<GameDataManager>.inst.strRecord = string.Format(Localization.Get("PVP_RECORD", true), MonoSingleton<GameDataManager>.inst.nRecord[0],
             MonoSingleton<GameDataManager>.inst.nRecord[1],  MonoSingleton<GameDataManager>.inst.nRecord[2], MonoSingleton<GameDataManager>.inst.nRecord[3]);

        // Comma-joined totals, e.g. "7,4,1,2" for 7 matches, 4 wins, 1 draw and 2 losses.
        var recordText = MonoSingleton<GameDataManager>.inst.nRecord[0] + "," + MonoSingleton<GameDataManager>.inst.nRecord[1] + "," + MonoSingleton<GameDataManager>.inst.nRecord[2] + "," + MonoSingleton<GameDataManager>.inst.nRecord[3];
        PlayerPrefs.SetInt("Match", MonoSingleton<GameDataManager>.inst.nRecord[0]);
        PlayerPrefs.SetInt("Win", MonoSingleton<GameDataManager>.inst.nRecord[1]);
        PlayerPrefs.SetInt("Draw", MonoSingleton<GameDataManager>.inst.nRecord[2]);
        PlayerPrefs.SetInt("Lose", MonoSingleton<GameDataManager>.inst.nRecord[3]);
        PlayerPrefs.SetString("Record", MonoSingleton<GameDataManager>.inst.strRecord);
        PlayerPrefs.Save();

        // The score weights wins 3, draws 2 and losses 1: 4 wins, 1 draw and 2 losses give 12 + 2
        // + 2 = 16.
        var trophy = (MonoSingleton<GameDataManager>.inst.nRecord[1] * 3) + (MonoSingleton<GameDataManager>.inst.nRecord[2] * 2) + (MonoSingleton<GameDataManager>.inst.nRecord[3]);

        var Send = NetworkManager.CreatePacket(NetworkStringKeys.Rank.zachranksubmit);
        Send.Add("record", recordText);
        Send.Add("GameType", 1);
        Send.Add("DayCode", BraroRa.Time.GetRankModeDayCode(System.DateTime.UtcNow));
        Send.Add("Score", trophy);
        Send.Add("flag", PlayerPrefs.GetString("flag", "Repulic of Korea"));
        Send.Add("UsedItem", string.Empty);

        var NP = new NetworkManager.NetworkProcess("galsafen", Send, null, null);
        MonoSingleton<NetworkManager>.inst.StartProcess(NP);
    }
}

/*
 * Counts an endless-stage score in the static string time, which IDMaker posts. Only in the stage
 * matching "100" does it reset on enable, add 10 for each second of play and accept extra points
 * through SetScore.
 */
using UnityEngine;

public class EndressTimer : MonoBehaviour {

    public tk2dTextMesh txt_Timer;
    public static string time = "0";
    float timer;


    void OnEnable()
    {
        timer = 0;
        
        if (MonoSingleton<GameDataManager>.inst.GetCurrentStage() != "100".Encryption())
        {
            gameObject.SetActive(false);
            return;
        }

       time = "0";
    }

    public static void SetScore(string score)
    {
        time = (int.Parse(time) + int.Parse(score)).ToString();
    }

    void Update()
    {
        if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
        {
            timer += Time.deltaTime;

            // Resetting timer to 0 drops the leftover fraction; after three ticks the text shows
            // "30".
            if(timer > 1f)
            {
                time = (int.Parse(time) + 10).ToString();
                tk2dTextMesh enemyCountMesh = txt_Timer;
                TextMeshExtension.SetText(enemyCountMesh, time);
                timer = 0;
            }
        }
    }
}

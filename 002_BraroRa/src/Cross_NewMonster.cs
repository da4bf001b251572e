/*
 * On enable, shows the new-monster banner for the wave that matches the next stage. HideObject
 * later plays the tweens back and turns the object off six seconds after it is called.
 */
using UnityEngine;
using System.Collections;

public class Cross_NewMonster : MonoBehaviour
{
    /// <summary>
    /// Wave numbers, indexed in step with go_Monster. This array must be at least as long as
    /// go_Monster.
    /// </summary>
    public int[] nWave = new int[] { 2, 5, 7, 11, 15, 19, 23, 27, 31, 34, 37, 40, 43, 46, 49, 51, 53, 55, 57, 59, 61, 63, 65, 67, 69, 71, 73, 75, 77, 79, 81, 83, 85, 87, 89, 91, 93, 95, 97, 99, 100 };
    public TweenPosition tp_Position;
    public UILabel Label_Info_Text;

    public GameObject[] go_Monster;
    public TweenScale ts_Scale;

    public UILabel Label_Bottom_Text;

    int test = 0;
    void OnEnable()
    {
        for (int i = 0; i < go_Monster.Length; i++)
        {
            go_Monster[i].SetActive(false);
        }
        for (int i = 0; i < go_Monster.Length; i++)
        {
            // Matches the stage from GetCurrentStage plus one. Stage 4 gives 5, which is nWave[1],
            // so go_Monster[1] and the WAVE_5 texts appear. With no match, everything stays
            // hidden.
            if (int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) + 1 == nWave[i ])
            {
                tp_Position.gameObject.SetActive(true);
                tp_Position.PlayForward();
                go_Monster[i].SetActive(true);

                Label_Info_Text.text = Localization.Get("WAVE_" + nWave[i]);
                Label_Bottom_Text.text = Localization.Get("WAVE_" + nWave[i] + "_1");
                ts_Scale.PlayForward();
                break;
            }
        
        }
    }

    public void HideObject()
    {
        StartCoroutine("HideNewMonster");
    }

    IEnumerator HideNewMonster()
    {
        yield return new WaitForSeconds(5f);
        ts_Scale.PlayReverse();
        tp_Position.PlayReverse();
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}

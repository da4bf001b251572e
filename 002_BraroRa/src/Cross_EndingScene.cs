/*
 * Plays the ending: it starts a text tween, waits 7 seconds, fades in the logo for the current
 * language, then fades in the coming-soon labels. After 5 more seconds it loads the WORLD scene.
 * The skip button stops this sequence and loads WORLD at once.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class Cross_EndingScene : MonoBehaviour
{
    public TweenPosition tp_Label;
    public UIEventListener btn_Skip;
    public SkeletonAnimation sa_LOGO_Ko;
    public SkeletonAnimation sa_LOGO_En;
    public SkeletonAnimation sa_LOGO;
    public UILabel[] Label_Comingsoon;

    void Start()
    {
        // The Korean logo is used only when the localized Language entry is exactly "Korean".
        if (Localization.Get("Language") == "Korean")
        {
            sa_LOGO = sa_LOGO_Ko;
        }
        else
        {
            sa_LOGO = sa_LOGO_En;
        }
        sa_LOGO.gameObject.SetActive(true);

        sa_LOGO.skeleton.a = 0f;

        btn_Skip.onClick = EndingSkip;

        StartCoroutine("EndingScene");
    }
    void EndingSkip(GameObject go)
    {
        // Stopping the coroutine by name works because Start launched it with the same string.
        StopCoroutine("EndingScene");

        MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD");
    }
    IEnumerator EndingScene()
    {
        tp_Label.PlayForward();

        yield return new WaitForSeconds(7f);

        for (int i = 0; i < 20; i++)
        {
                // Runs twenty steps of 0.04 s with alpha set to i/19, rising from 0 to exactly 1
                // over about 0.8 s.
                sa_LOGO.skeleton.a = (i / 19f);

            yield return new WaitForSeconds(0.04f);
        }

        for (int i = 0; i < 20; i++)
        {
            for (int a = 0; a < Label_Comingsoon.Length; a++)
            {
                Label_Comingsoon[a].color = new Color(Label_Comingsoon[a].color.r, Label_Comingsoon[a].color.g, Label_Comingsoon[a].color.b, (i / 19f));
            }

            yield return new WaitForSeconds(0.04f);
        }

        yield return new WaitForSeconds(5f);

        MonoSingleton<GameDataManager>.inst.Go_Scene("WORLD");
    }
}

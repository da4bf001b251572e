/*
 * Fills the ranking popup from ScoreManager each time the popup is enabled, or shows a network
 * message when offline.
 */
using UnityEngine;
using System.Collections;

public class RankingManager : MonoBehaviour {
    public tk2dTextMesh txt_Rank;
    public tk2dTextMesh txt_MyRank;
    public tk2dUIScrollbar scrollBar;
    public tk2dUIScrollableArea scr_List;
    public tk2dUIItem btn_Back;

    private void OnEnable()
    {
        scrollBar.Value = 0f;
        StartCoroutine(RankSetting());
        btn_Back.OnClick += OffPopup;
    }

    private void OnDisable()
    {
        TextMeshExtension.SetText(txt_Rank, string.Empty);
        btn_Back.OnClick -= OffPopup;
    }

    private void OffPopup()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator RankSetting()
    {
        TextMeshExtension.SetText(txt_Rank, string.Empty);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            TextMeshExtension.SetText(txt_Rank, "The network \nconnection is required.");
            yield break;
        }
        yield return StartCoroutine(MonoSingleton<ScoreManager>.inst.GetScore());
        // The decrypted score text is split into lines. Every line but the last fills the ranking
        // list, and the last line is the player's own rank. For "a\nb\nc", the list shows "a\nb"
        // and the player line is "c".
        string[] text = TextMeshExtension.Descryption(MonoSingleton<ScoreManager>.inst.Score).Split('\n');
        TextMeshExtension.SetText(txt_Rank, text[0]);
        for(int a = 1; a < text.Length - 1; a++)
        {
            TextMeshExtension.SetText(txt_Rank, txt_Rank.text + '\n' + text[a]);
        }
        TextMeshExtension.SetText(txt_MyRank, text[text.Length - 1]);

        // Each list line adds 3.2 units of scroll length, so 3 lines with 2 in the list give 6.4.
        scr_List.ContentLength = 3.2f * (text.Length - 1);
    }
}

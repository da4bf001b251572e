// The game's ScoreManager, missing from the source and written from its callers (IDMaker, RankingManager):
// the endless-mode score board. It posts a name and time and fetches the ranking text over HTTP, to urls
// set in the scene (like IDMaker.CheckUrl); values are kept enc in memory and sent plain, as IDMaker sends
// the name.
using System;
using System.Collections;
using UnityEngine;

public class ScoreManager : MonoSingleton<ScoreManager>
{
    public string PostUrl;
    public string GetUrl;

    /// <summary>
    /// The last ranking fetched, enc: the ranks one a line, the player's own rank on the last line.
    /// </summary>
    public string Score;

    /// <summary>
    /// Posts "name" and "time"; onDone runs when the server has taken them.
    /// </summary>
    public IEnumerator PostScore(string encId, string encTime, Action onDone)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", encId.Descryption());
        form.AddField("time", encTime.Descryption());

        WWW www = new WWW(PostUrl, form);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("ScoreManager.PostScore : " + www.error);
            yield break;
        }
        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// Fetches the ranking text into Score; a failed fetch leaves an empty ranking.
    /// </summary>
    public IEnumerator GetScore()
    {
        WWWForm form = new WWWForm();
        form.AddField("name", PlayerPrefs.GetString("USERID", string.Empty));

        WWW www = new WWW(GetUrl, form);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("ScoreManager.GetScore : " + www.error);
            Score = string.Empty.Encryption();
            yield break;
        }
        Score = www.text.Encryption();
    }
}

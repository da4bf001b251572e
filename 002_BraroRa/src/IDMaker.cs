/*
 * Runs the user-id entry for posting a score. SendID rejects an empty id and otherwise posts the
 * name to CheckUrl: a reply of "0" turns on go_Warning, and any other reply alerts that the name
 * is taken. Editing the text hides go_Warning again, so a later SendID posts the score only for
 * the exact id the server cleared. It saves USERID, sends the encrypted id and EndressTimer.time
 * through ScoreManager, and on completion sets isComplete and hides the panel. Handlers are
 * attached on enable and detached on disable.
 */
using UnityEngine;
using System.Collections;

public class IDMaker : MonoBehaviour {

    public tk2dUITextInput input_Text;
    public tk2dUIItem btn_OK;
    public GameObject go_Warning;

    public string CheckUrl;

    public bool isComplete;

    void OnEnable()
    {
        isComplete = false;
        btn_OK.OnClick += SendID;
        input_Text.OnTextChange += ChangeID;
    }

    void OnDisable()
    {
        btn_OK.OnClick -= SendID;
        input_Text.OnTextChange -= ChangeID;
    }

    void ChangeID(tk2dUITextInput text)
    {
        go_Warning.SetActive(false);
    }

    void SendID()
    {
        if (go_Warning.activeSelf)
        {
            PlayerPrefs.SetString("USERID", input_Text.Text);
            StartCoroutine(MonoSingleton<ScoreManager>.inst.PostScore(input_Text.Text.Encryption(), EndressTimer.time.Encryption(), () => 
            {
                isComplete = true;
                gameObject.SetActive(false);
            }));            
        }

        if (input_Text.Text == string.Empty)
        {
            MonoSingleton<AlertPopup>.inst.OnAlertPopup("Please fill in the id.", null);
            return;
        }
        StartCoroutine(CheckOverlap());
        
    }

    IEnumerator CheckOverlap()
    {
        WWWForm form = new WWWForm();

        form.AddField("name", input_Text.Text);

        WWW www = new WWW(CheckUrl, form);
        yield return www;

        // A transport error ends the check with an alert and leaves go_Warning as it was.
        if (www.error != null)
        {
            MonoSingleton<AlertPopup>.inst.OnAlertPopup("Network error.", null);
            yield break;
        }

        if (www.text == "0")
        {
            if (!go_Warning.activeSelf)
            {
                go_Warning.SetActive(true);
            }
        }
        else
        {
            MonoSingleton<AlertPopup>.inst.OnAlertPopup("This is the name of an \nexisting user.", null);
        }
    }
}

/*
 * Clears the id input with an alert whenever the label text contains one of the words in
 * checkString or a backslash, single quote, double quote or semicolon; Split(...).Length > 1 means
 * the character appears at least once.
 */
using System;
using UnityEngine;

public class IdInputManager : MonoBehaviour
{
    public tk2dUITextInput input_Text;
    public string[] checkString = new string[] {"fuck", "beach", "dick"};
    
    void OnEnable()
    {
        input_Text.OnTextChange += Changed;
    }

    void OnDisable()
    {
        input_Text.OnTextChange -= Changed;
    }

    void Changed(tk2dUITextInput text)
    {
        for (int i = 0; i < checkString.Length; i++)
        {
            if (text.inputLabel.text.Contains(checkString[i]) || text.inputLabel.text.Split('\\').Length > 1 || text.inputLabel.text.Split('\'').Length > 1 || text.inputLabel.text.Split('\"').Length > 1 || text.inputLabel.text.Split(';').Length > 1)
            {
                MonoSingleton<AlertPopup>.inst.OnAlertPopup("words that can not be \nincluded is included.", null);
                text.Text = string.Empty;
            }
        }
    }
}

// The game's LifeData (the "blood" / "star" currency), missing from the source and written from its
// callers. The balance is kept in PlayerPrefs as an enc decimal string under "Life".Encryption(), the
// entry Cross_TitleManager writes the restored "star" to at login.
using System;
using UnityEngine;

public static class LifeData
{
    /// <summary>
    /// Raised with the new balance as a decimal string.
    /// </summary>
    public static event Action<string> OnValueChangeDelegate;

    /// <summary>
    /// The plain decimal balance; 0 for a new player.
    /// </summary>
    public static string GetValue()
    {
        return PlayerPrefs.GetString("Life".Encryption(), "0".Encryption()).Descryption();
    }

    /// <summary>
    /// Adds a delta to the balance. The new balance is saved, announced and sent to the server.
    /// </summary>
    public static void SetValue(string amount)
    {
        string value = (int.Parse(GetValue()) + int.Parse(amount)).ToString();
        PlayerPrefs.SetString("Life".Encryption(), value.Encryption());
        PlayerPrefs.Save();
        if (OnValueChangeDelegate != null)
        {
            OnValueChangeDelegate(value);
        }
        GameDataManager.inst.Save_Life_Info();
    }
}

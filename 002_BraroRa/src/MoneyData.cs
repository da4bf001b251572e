// The game's MoneyData (gold), missing from the source and written from its callers. The balance is kept
// in PlayerPrefs as an enc decimal string under the encoded key that Cross_TitleManager writes the
// restored gold to at login, so both name the same entry.
using System;
using UnityEngine;

public static class MoneyData
{
    // The literal key of Cross_TitleManager.cs (login restore of "gold"), kept as written there.
    const string sKey = "aBzz0PC/C7eKM5PHPV1/yg==";

    /// <summary>
    /// Raised with the new balance as a decimal string.
    /// </summary>
    public static event Action<string> OnValueChangeDelegate;

    /// <summary>
    /// The plain decimal balance; 0 for a new player.
    /// </summary>
    public static string GetValue()
    {
        return PlayerPrefs.GetString(sKey, "0".Encryption()).Descryption();
    }

    /// <summary>
    /// Adds a delta to the balance: grants are positive, spends negative. The new balance is saved,
    /// announced and sent to the server.
    /// </summary>
    public static void SetValue(string amount)
    {
        string value = (int.Parse(GetValue()) + int.Parse(amount)).ToString();
        PlayerPrefs.SetString(sKey, value.Encryption());
        PlayerPrefs.Save();
        if (OnValueChangeDelegate != null)
        {
            OnValueChangeDelegate(value);
        }
        GameDataManager.inst.Save_Gold_Info();
    }
}

// The game's UserProfileUtils, missing from the source and written from its callers (HeartData): reads and
// writes the heart profile in PlayerPrefs, the dates as DateTime.ToBinary longs.
using System;
using UnityEngine;

public static class UserProfileUtils
{
    const string sLifeKey = "HeartLife";
    const string sNextLifeTimeKey = "HeartNextLifeTime";
    const string sUnlimitedKey = "HeartUnlimited";

    /// <summary>
    /// Never null. A first run gets 5 hearts (ProjectParameters' default lifes_limit), the next refill
    /// due now and no unlimited period.
    /// </summary>
    public static UserHeartProfile ReadHeartProfileFromDevice()
    {
        UserHeartProfile profile = new UserHeartProfile();
        profile["life"] = PlayerPrefs.GetInt(sLifeKey, 5);
        profile.next_life_time = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(sNextLifeTimeKey, DateTime.Now.ToBinary().ToString())));
        profile.unlimited_heart = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(sUnlimitedKey, new DateTime().ToBinary().ToString())));
        return profile;
    }

    public static void WriteHeartOnDevice(UserHeartProfile profile)
    {
        PlayerPrefs.SetInt(sLifeKey, profile["life"]);
        PlayerPrefs.SetString(sNextLifeTimeKey, profile.next_life_time.ToBinary().ToString());
        PlayerPrefs.SetString(sUnlimitedKey, profile.unlimited_heart.ToBinary().ToString());
        PlayerPrefs.Save();
    }
}

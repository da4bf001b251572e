/*
 * Wraps Google Play Games sign-in, one stage leaderboard and twenty achievements behind a
 * singleton. Login configures and activates PlayGamesPlatform, which makes it Social.Active so the
 * later casts in the view methods succeed, then authenticates and reports the result to the
 * caller. The view methods sign in first when needed, push the current stage score or zero
 * progress for every achievement, and then open the platform UI. Achievement_Complete maps a
 * number from 1 to 20 onto one achievement ID and reports it as fully complete.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;


public class GoogleService : MonoSingleton<GoogleService>
{
    /// <summary>
    /// This one leaderboard ID is used both for score reports and for opening the leaderboard UI.
    /// </summary>
    private string leaderboard_clear_stage = "YOUR_LEADERBOARD_ID";

    private string achievement = "YOUR_ACHIEVEMENT_ID_1";
    private string achievement_2 = "YOUR_ACHIEVEMENT_ID_2";
    private string achievement_3 = "YOUR_ACHIEVEMENT_ID_3";
    private string achievement_4 = "YOUR_ACHIEVEMENT_ID_4";
    private string achievement_5 = "YOUR_ACHIEVEMENT_ID_5";
    private string achievement_6 = "YOUR_ACHIEVEMENT_ID_6";
    private string achievement_7 = "YOUR_ACHIEVEMENT_ID_7";
    private string achievement_8 = "YOUR_ACHIEVEMENT_ID_8";
    private string achievement_9 = "YOUR_ACHIEVEMENT_ID_9";
    private string achievement_10 = "YOUR_ACHIEVEMENT_ID_10";
    private string achievement_11 = "YOUR_ACHIEVEMENT_ID_11";
    private string achievement_12 = "YOUR_ACHIEVEMENT_ID_12";
    private string achievement_13 = "YOUR_ACHIEVEMENT_ID_13";
    private string achievement_14 = "YOUR_ACHIEVEMENT_ID_14";
    private string achievement_15 = "YOUR_ACHIEVEMENT_ID_15";

    /// <summary>
    /// These four IDs and achievement_16 are reached by Achievement_Complete numbers 16 to 19 and
    /// 20, not by the number in their names.
    /// </summary>
    private string achievement__1 = "YOUR_ACHIEVEMENT_ID_16";
    private string achievement__2 = "YOUR_ACHIEVEMENT_ID_17";
    private string achievement__3 = "YOUR_ACHIEVEMENT_ID_18";
    private string achievement__4 = "YOUR_ACHIEVEMENT_ID_19";
    private string achievement_16 = "YOUR_ACHIEVEMENT_ID_20";


    protected static GoogleLoginCallback cCallback_ = null;

    void Start()
    {
    }

    /// <summary>
    /// Authenticates only when the device reports some network reachability, and the result is
    /// ignored. Login calls this right after its own Authenticate request.
    /// </summary>
    public void GoogleInit()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            PlayGamesPlatform.Instance.Authenticate((bool success) => {});
        }
    }

    /// <summary>
    /// Reports 0 percent progress for all twenty IDs and ignores the results. ShowAchievementView
    /// calls it before opening the achievements UI.
    /// </summary>
    private void InitAchivement()
    {
        Social.ReportProgress(achievement, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_2, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_3, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_4, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_5, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_6, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_7, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_8, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_9, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_10, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_11, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_12, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_13, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_14, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_15, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement_16, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement__1, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement__2, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement__3, 0.0f, (bool success) => {});
        Social.ReportProgress(achievement__4, 0.0f, (bool success) => {});
    }

    public void Login(GoogleLoginCallback cCallback)
    {
        // InitializeInstance and Activate must run before any cast of Social.Active to
        // PlayGamesPlatform in this class.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        // The caller's callback receives true or false once authentication finishes. It is invoked
        // without a null check, so callers must pass one.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success == true)
            {
                Debug.Log("goolgle login success.");
                cCallback.Invoke(true);
            }
            else
            {
                Debug.Log("goolgle login fail.");
                cCallback.Invoke(false);
            }
        });
        // Runs immediately, without waiting for the callback above. When the network is reachable,
        // it issues a second Authenticate request.
        GoogleInit();
    }

    public void Stage_Clear2(int nStage)
    {
        // Reports the given stage number as it is, unlike Stage_Clear, which reads the stage from
        // saved data.
        Social.ReportScore(nStage, leaderboard_clear_stage, (bool success) =>{});
    } 

    public void Stage_Clear()
    {
        // The current stage comes from GameDataManager and passes through
        // TextMeshExtension.Descryption. Int32.Parse throws if the result is not a whole number,
        // and then no score is reported.
        int nStep = System.Int32.Parse(TextMeshExtension.Descryption(GameDataManager.inst.GetCurrentStage()));
        Social.ReportScore(nStep, leaderboard_clear_stage, (bool success) => { });
    }

    public void ShowLeaderboardView()
    {
        // The flag on GameDataManager is set before either branch runs, even if sign-in later
        // fails.
        GameDataManager.inst.nointerstitial = true;
        if (Social.localUser.authenticated)
        {
            Stage_Clear();
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard_clear_stage);
        }
        else
        {
            // This callback ignores bSuccess and submits the score and opens the UI either way,
            // whereas ShowAchievementView checks the outcome.
            Social.localUser.Authenticate((bool bSuccess) =>
            {
                Stage_Clear();
                ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard_clear_stage);
            });
        }
    }

    public void ShowAchievementView()
    {
        GameDataManager.inst.nointerstitial = true;
        if (Social.localUser.authenticated)
        {
            InitAchivement();
            ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
        }
        else
        {
            Social.localUser.Authenticate((bool bSuccess) =>
            {
                // Only a successful sign-in leads to the zero-progress reports and the
                // achievements UI.
                if (bSuccess == true)
                {
                    InitAchivement();
                    ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
                }
            });
        }
    }

    public void Achievement_Complete(int nUnit)
    {
        // The key is "achievement" plus the number, for example "achievement7". It is set to 1
        // before reporting and back to 0 in the callback whether or not the report succeeded, so a
        // stored 1 marks a report that is still in flight or was never answered.
        string strMsg = "achievement" + nUnit;
        PlayerPrefs.SetInt(strMsg, 1);
        // Numbers 1 to 15 map to achievement through achievement_15, 16 to 19 map to
        // achievement__1 through achievement__4, and 20 maps to achievement_16. Any other number
        // only leaves the PlayerPrefs flag set to 1.
        switch (nUnit)
        {
            case 1:
                Social.ReportProgress(achievement, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 2:
                Social.ReportProgress(achievement_2, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 3:
                Social.ReportProgress(achievement_3, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 4:
                Social.ReportProgress(achievement_4, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 5:
                Social.ReportProgress(achievement_5, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 6:
                Social.ReportProgress(achievement_6, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 7:
                Social.ReportProgress(achievement_7, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 8:
                Social.ReportProgress(achievement_8, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 9:
                Social.ReportProgress(achievement_9, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 10:
                Social.ReportProgress(achievement_10, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 11:
                Social.ReportProgress(achievement_11, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 12:
                Social.ReportProgress(achievement_12, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 13:
                Social.ReportProgress(achievement_13, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 14:
                Social.ReportProgress(achievement_14, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 15:
                Social.ReportProgress(achievement_15, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 16:
                Social.ReportProgress(achievement__1, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 17:
                Social.ReportProgress(achievement__2, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 18:
                Social.ReportProgress(achievement__3, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 19:
                Social.ReportProgress(achievement__4, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            case 20:
                Social.ReportProgress(achievement_16, 100.0f, (bool success) => { PlayerPrefs.SetInt(strMsg, 0); });
                break;
            default: break;
        }
    }
}

/*
 * Sends game requests to the server and routes their replies. StartProcess runs ProcessPost as a
 * coroutine. It AES-encrypts the request Hashtable as JSON into a "data" form field, polls the WWW
 * each frame against a timeout, then decrypts and parses the reply. It acts on the reply's
 * "result" and "failreason" fields, updating GameDataManager, PlayerPrefs and the current scene's
 * UI before calling the request's callback. _lastProcess holds the request in flight so RetrySend
 * can resend it after a timeout or from the failure popup. The popup's retry and OK actions are
 * stored as callbacks and run after its closing tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BraroRa;

public class NetworkManager : MonoSingleton<NetworkManager>
{
    public delegate void Callback();
    public delegate void NetworkProcessCallback(NetworkProcess process);

    /// <summary>
    /// Describes one request: its endpoint, payload, callbacks and retry state, which ProcessPost
    /// changes as it runs.
    /// </summary>
    public class NetworkProcess
    {
        public enum eError
        {
            NotReachableNetwork,
            WWW,
            Result,
            TimeOut,
        }

        public string _url = string.Empty;
        public Hashtable _json;
        /// <summary>
        /// ProcessPost fills this with the decoded reply before invoking _callback, so callbacks
        /// read their results from here.
        /// </summary>
        public Hashtable _responseJson;

        public NetworkProcessCallback _callback;
        /// <summary>
        /// Called with eError.WWW when the WWW reports an error. When it is null, the failure
        /// popup's callbacks are set instead.
        /// </summary>
        public System.Action<eError> _errorCallback;

        /// <summary>
        /// ProcessPost overwrites this on every send (2 s at first, 5 s after an auto-retry), so
        /// the 10 s default does not apply there.
        /// </summary>
        public float _timeOut = 10f;

        public int _autoRetryCount = 0;
        /// <summary>
        /// When true, the reply body is AES-decrypted before JSON parsing. The request payload is
        /// encrypted either way.
        /// </summary>
        public bool _encrypted = true;

        public NetworkProcess(string url, Hashtable json, NetworkProcessCallback callback=null, System.Action<eError> errorCallback=null)
        {
            _url = url;
            _json = json;

            _callback = callback;
            _errorCallback = errorCallback;
        }
    }

    /// <summary>
    /// The request currently being sent, which RetrySend resends. It stays set on transport errors
    /// and timeouts and is cleared on success or on "banned".
    /// </summary>
    private NetworkProcess _lastProcess = null;

    protected Callback cRetryCallback_;
    protected Callback cOkCallback_;

    protected GameObject cRetryButton_;
    protected GameObject cOkButton_;

    protected GameObject cNetworkFailPopup_;
    protected GameObject cBlackBack_;

    /// <summary>
    /// Starts a payload with the request type, the local user id, a fixed token and the device
    /// identifier. Callers add their own fields and pass it as NetworkProcess._json.
    /// </summary>
    public static Hashtable CreatePacket(string type)
    {
        Hashtable table = new Hashtable();
        table.Add("type", type);

        table.Add("KakaoID", Social.localUser.id);
        table.Add("KakaoToken", "ziotest");

        table.Add("UDID", SystemInfo.deviceUniqueIdentifier);
        return table;
    }
    void Awake()
    {
        // The manager survives scene loads. It is registered in Utils' keep list, which GoToSplash
        // clears before loading the splash scene.
        DontDestroyOnLoad(gameObject);
        Utils.AddKeepList(gameObject);
    }
    void Start()
    {
    }

    public void StartProcess(NetworkProcess process)
    {
        // Each call starts a new ProcessPost coroutine; nothing here stops one that is already
        // running.
        StartCoroutine("ProcessPost", process);
    }

    /// <summary>
    /// Same test as IsActive: true while the failure popup object is active.
    /// </summary>
    public bool IsRetryPopupOpen() { return cNetworkFailPopup_.activeSelf; }


    IEnumerator ProcessPost(NetworkProcess process)
    {
        // Remembering the process lets RetrySend resend it. A first attempt gets 2 s; after one
        // auto-retry the count is 1 and it gets 5 s.
        _lastProcess = process;

        // 타임아웃 등을 위해 Process에 대한 정보를 가지고 있는다.
        if (process._autoRetryCount == 0)
            process._timeOut = 2.0f;
        else
            process._timeOut = 5.0f;

        string url = Utils.GetServerURL(process._url);

        // With no _json the form is posted with no fields.
        WWWForm form = new WWWForm();
        if (process._json != null)
        {
            Debug.Log(string.Format("Create Packet : {0}", JSON.JsonEncode(process._json)));            

            // AES 암호화 
            string msg = Utils.EncryptAES((JSON.JsonEncode(process._json)), true);

            form.AddField("data", msg);            
        }

        // Each frame checks completion before the timeout, so a reply that arrives on the frame
        // that would time out is still handled.
        WWW request = new WWW(url, form);        
        float tick = 0.0f;
        while (true)
        {
            // 웹 요청이 완료됐다
            if (request.isDone)
            {
                // 에러가 있는지 체크
                if (!string.IsNullOrEmpty(request.error))
                {
                    // On a transport error the reply is not parsed and _callback is not called.
                    // _lastProcess stays set so the popup's retry can resend it.
                    Debug.Log(request.error);
                    if (process._errorCallback != null)
                        process._errorCallback(NetworkProcess.eError.WWW);
                    else
                        OpenNetworkFailPopup(RetrySend, GoToSplash);
                    break;
                }

                string requestText = string.Empty;
                if (process._encrypted == true)
                {
                    requestText = Utils.DecryptAES(request.text);
                }
                else
                {
                    requestText = request.text;
                }

                // The reply must decode to a Hashtable holding "result". "failreason" is read in
                // both the failure and the success branch.
                process._responseJson = JSON.JsonDecode(requestText) as Hashtable;

                if (process._responseJson["failreason"] != null)
                {
                    string failReason = process._responseJson["failreason"].ToString();
                }

                bool result = System.Convert.ToBoolean(process._responseJson["result"].ToString());
                // Failure replies are dispatched by failreason. Only "banned" calls _callback; the
                // other cases show a message or popup and end without it.
                if (result == false)
                {
                    string failReason = process._responseJson["failreason"].ToString();
                    Debug.Log(string.Format("SendToServer return failed. {0}", failReason));

                    if (failReason == "rejoin block period")
                    {
                        // "rejoin block period" needs a parseable "quitdate". The user is then
                        // offered only OK, which returns to the splash scene.
                        System.DateTime futureDate = System.DateTime.Parse(process._responseJson["quitdate"].ToString());

                        System.DateTime date1 = futureDate;
                        System.DateTime date2 = System.DateTime.Now;
                        System.TimeSpan diff1 = date1 - date2;

                        OpenWithdrawDurationPopup(GoToSplash);

                    }
                    else if (failReason == "not find player")
                    {
                        MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_ENTER_ERROR"));
                    }
                    else if (failReason == "banned")
                    {
                        _lastProcess = null;

                        // 처리할 필요 없다
                        if (process._callback != null)
                            process._callback(process);
                    }
                    else if (failReason == "duplicate")
                    {
                        MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("DUPLICATE_NICK"));
                    }
                    else if (failReason == "notfinduser")
                    {
                        MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_NOT_ENTER"));
                    }
                    else
                    {
                        // Any unlisted failreason offers retry, which resends _lastProcess, or OK,
                        // which returns to the splash scene.
                        OpenNetworkFailPopup(RetrySend, GoToSplash);
                    }

                    break;
                }
                else
                {
                    // On success, failreason names what succeeded. Values not matched below fall
                    // through to the callback with no extra work.
                    string failReason = process._responseJson["failreason"].ToString();
                    Debug.Log(string.Format("SendToServer return failed. {0}", failReason));

                    // 입장 성공
                    if (failReason == "pvp_input")              // 첫 입력 성공
                    {
                        // A first nickname registration commits the pending newUserNick and
                        // newUserFlag to GameDataManager and PlayerPrefs, then continues with
                        // PvpPlayerReg.
                        MonoSingleton<GameDataManager>.inst.UserNick = MonoSingleton<GameDataManager>.inst.newUserNick;
                        PlayerPrefs.SetString("UserNick", MonoSingleton<GameDataManager>.inst.UserNick);
                        PlayerPrefs.SetString("flag", MonoSingleton<GameDataManager>.inst.newUserFlag);
                        PlayerPrefs.Save();

                        MonoSingleton<GameDataManager>.inst.PvpPlayerReg();
                    }
                    else if (failReason == "pvp_update")        // 정보 수정 성공
                    {
                        MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_UPDATE_OK"));
                        MonoSingleton<GameDataManager>.inst.UserNick = MonoSingleton<GameDataManager>.inst.newUserNick;
                        PlayerPrefs.SetString("UserNick", MonoSingleton<GameDataManager>.inst.UserNick);
                        PlayerPrefs.SetString("flag", MonoSingleton<GameDataManager>.inst.newUserFlag);

                        // The UI to switch from the nickname panel to the PvP panel depends on the
                        // loaded scene. Any scene other than WORLD or SHOP goes through
                        // PVP_GameInterface.
                        if (Application.loadedLevelName == "WORLD")
                        {
                            MonoSingleton<Cross_WorldMapManager>.inst.Nick_Close();
                            MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Show();
                        }
                        else if (Application.loadedLevelName == "SHOP")
                        {
                            MonoSingleton<SHOP_MainPopupManager>.inst.goNick.SetActive(false);
                            MonoSingleton<SHOP_MainPopupManager>.inst.goPVP.SetActive(true);
                        }
                        else
                        {
                            MonoSingleton<PVP_GameInterface>.inst.goNick.SetActive(false);
                            MonoSingleton<PVP_GameInterface>.inst.goPVP.SetActive(true);
                        }
                    }
                    else if (failReason == "pvp_input_complete")// 입장 시점 체크 성공 
                    {
                        // 일반모드 첫 진입
                        if (MonoSingleton<GameDataManager>.inst.DragonNickInput == false)
                        {
                            // First entry into normal mode resets the record to 0 matches, wins,
                            // draws and losses and saves it with Pvp_Player set to 1. The UI then
                            // switches to PvP in WORLD or SHOP; other scenes get no UI change
                            // here.
                            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("PVP_REG_OK"));
                            MonoSingleton<GameDataManager>.inst.UserNick = MonoSingleton<GameDataManager>.inst.newUserNick;
                            MonoSingleton<GameDataManager>.inst.strRecord = string.Format(Localization.Get("PVP_RECORD"), 0, 0, 0, 0);
                            MonoSingleton<GameDataManager>.inst.nRecord[0] = MonoSingleton<GameDataManager>.inst.nRecord[1] = MonoSingleton<GameDataManager>.inst.nRecord[2] = MonoSingleton<GameDataManager>.inst.nRecord[3] = 0;
                            PlayerPrefs.SetInt("Match", MonoSingleton<GameDataManager>.inst.nRecord[0]);
                            PlayerPrefs.SetInt("Win", MonoSingleton<GameDataManager>.inst.nRecord[1]);
                            PlayerPrefs.SetInt("Draw", MonoSingleton<GameDataManager>.inst.nRecord[2]);
                            PlayerPrefs.SetInt("Lose", MonoSingleton<GameDataManager>.inst.nRecord[3]);
                            PlayerPrefs.SetString("Record", MonoSingleton<GameDataManager>.inst.strRecord);
                            PlayerPrefs.SetString("UserNick", MonoSingleton<GameDataManager>.inst.UserNick);
                            PlayerPrefs.SetString("flag", MonoSingleton<GameDataManager>.inst.newUserFlag);
                            PlayerPrefs.SetInt("Pvp_Player", 1);         // 일반모드 입장했다
                            PlayerPrefs.Save();

                            if (Application.loadedLevelName == "WORLD")
                            {
                                MonoSingleton<Cross_WorldMapManager>.inst.Nick_Close();
                                MonoSingleton<Cross_WorldMapManager>.inst.Pvp_Show();
                            }
                            else if (Application.loadedLevelName == "SHOP")
                            {
                                MonoSingleton<SHOP_MainPopupManager>.inst.goNick.SetActive(false);
                                MonoSingleton<SHOP_MainPopupManager>.inst.goPVP.SetActive(true);
                            }
                         
                        }
                        else        // 드레곤 모드로 진입
                        {
                            // Dragon mode saves the nickname and flag, shows the entry message,
                            // and has the WORLD or SHOP manager start the dragon game.
                            MonoSingleton<GameDataManager>.inst.UserNick = MonoSingleton<GameDataManager>.inst.newUserNick;
                            PlayerPrefs.SetString("UserNick", MonoSingleton<GameDataManager>.inst.UserNick);
                            PlayerPrefs.SetString("flag", MonoSingleton<GameDataManager>.inst.newUserFlag);
                            MonoSingleton<GameDataManager>.inst.MessageOpen(Localization.Get("DRAGON_SLAYER_ENTER"));

                            // 드레곤배틀 실행
                            if (Application.loadedLevelName == "WORLD")
                            {
                                MonoSingleton<Cross_WorldMapManager>.inst.Nick_Close();
                                MonoSingleton<Cross_WorldMapManager>.inst.Go_DragonGame();
                            }
                            else if (Application.loadedLevelName == "SHOP")
                            {
                                MonoSingleton<SHOP_MainPopupManager>.inst.goNick.SetActive(false);
                                MonoSingleton<SHOP_MainPopupManager>.inst.Go_DragonMode();
                            }
                        }
                    }
                }

                // Reached only when result is true. Clearing _lastProcess before the callback
                // means a later retry can no longer resend this request.
                _lastProcess = null;

                if (process._callback != null)
                    process._callback(process);

                break;
            }

            // tick adds the scaled Time.deltaTime, so a lower Time.timeScale stretches the timeout
            // and a timeScale of 0 stops it.
            tick += UnityEngine.Time.deltaTime;
            if (tick >= process._timeOut)
            {
                Debug.Log(string.Format("Network process timeout : {0}", tick));

                // The first timeout retries once automatically: the count becomes 1, RetrySend
                // starts a new coroutine with a 5 s limit, and this one ends. A second timeout
                // opens the failure popup instead.
                if (process._autoRetryCount == 0)
                {
                    process._autoRetryCount++;
                    Debug.Log("Retry network process autoRetryCount " + process._autoRetryCount);
                    RetrySend();
                    yield break;
                }

                OpenNetworkFailPopup(RetrySend, GoToSplash);
                break;
            }

            // Waits one frame before polling again.
            yield return 0;
        }
    }

    void RetrySend()
    {
        StartProcess(_lastProcess);
    }
    void GoToSplash()
    {
        // The keep list is cleared before "splash" loads.
        Utils.ClearKeepList();
        Application.LoadLevel("splash");
    }

    public bool IsActive()
    {
        if (cNetworkFailPopup_.activeSelf == true)
            return true;

        return false;
    }

    public void BackButtonClicked()
    {
    }

    public void OnKakaoLogoutComplete()
    {
        // Both logout outcomes end the same way: an OK-only popup whose OK returns to the splash
        // scene.
        OpenWithdrawDurationPopup(GoToSplash);
    }

    public void OnKakaoLogoutFailed(string status, string message)
    {
        string errMsg = string.Empty;

        if (status != null)
        {
            errMsg += "Error Code : " + status;
        }

        if (message != null)
        {
            errMsg += "\n";
            errMsg += "Error Message : " + message;
        }

        OpenWithdrawDurationPopup(GoToSplash);
    }

    /// <summary>
    /// Sets up the OK-only layout: the retry callback is cleared, the retry button is hidden, the
    /// OK button is repositioned and shown, and OK will run cOkCallback.
    /// </summary>
    public void OpenWithdrawDurationPopup(Callback cOkCallback)
    {
        cRetryCallback_ = null;
        cOkCallback_ = cOkCallback;

        cOkButton_.transform.localPosition = cOkButton_.transform.localPosition.sX(0.0f);

        cRetryButton_.SetActive(false);
        cOkButton_.SetActive(true);
    }

    public void OpenNetworkFailPopup(Callback cRetryCallback, Callback cOkCallback)
    {
        Debug.Log("OpenNetworkFailPopup Callback");

        // Resetting the count gives a manual retry its own automatic retry and a 2 s first
        // timeout.
        if (_lastProcess != null)
            _lastProcess._autoRetryCount = 0;

        // Only stores the callbacks; the parameterless overload is the one that activates and
        // scales in the popup.
        cRetryCallback_ = cRetryCallback;
        cOkCallback_ = cOkCallback;
    }

    void NetworkFailPopupRetryClicked()
    {
        // Retry and OK both close the popup first, and the stored callback runs once the closing
        // tween finishes.
        CloseNetworkFailPopup(cRetryCallback_);
    }

    void NetworkFailPopupOkClicked()
    {
        CloseNetworkFailPopup(cOkCallback_);
    }


    void OpenNetworkFailPopup()
    {
        cBlackBack_.SetActive(true);
        cNetworkFailPopup_.SetActive(true);

        // setUseEstimatedTime makes the tween run on real time, so it still plays while
        // Time.timeScale is 0.
        LTDescr ltDescr = LeanTween.scale(cNetworkFailPopup_, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
        ltDescr.setUseEstimatedTime(true);
    }
    void CloseNetworkFailPopup(Callback cCallback)
    {
        LTDescr ltDescr = LeanTween.scale(cNetworkFailPopup_, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInBack);
        ltDescr.setUseEstimatedTime(true);
        // The objects are deactivated before the callback, so a callback that reopens the popup
        // starts from a hidden state.
        ltDescr.onComplete += delegate()
        {

			cBlackBack_.SetActive(false);
			cNetworkFailPopup_.SetActive(false);

			if (cCallback != null)
                cCallback();
        };
    }


}

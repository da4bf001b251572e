/*
 * Holds the server notice list as a lazily created singleton. Parse turns the notice array of a
 * server reply into NoticeInfo entries, drops those whose seq is already checked, and sorts the
 * rest by seq. NoticeInfo.Parse also reads titles with known prefixes as settings, writes them
 * into GameDataManager or PlayerPrefs and hides them. ShowNotice then creates one popup per
 * visible notice. Save stores the checked seq values in PlayerPrefs under "Notice", and Initialize
 * restores them only when the saved day code matches today's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using BraroRa;
using SmoothMoves;

public class NoticeManager : ScriptableObject
{
    /// <summary>
    /// Created on first access. Initialize runs once here and loads the popup prefab and today's
    /// checked list before any Parse or ShowNotice call.
    /// </summary>
    public static NoticeManager sharedInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ScriptableObject.CreateInstance<NoticeManager>();
                _instance.Initialize();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Exposes the one-shot flag that ShowNotice sets; setting it back to false lets ShowNotice run
    /// again.
    /// </summary>
    public bool ReShow
    {
        get
        {
            return _show;
        }
        set
        {
            _show = value;
        }
    }

    /// <summary>
    /// When true, ShowNotice still marks itself as shown but creates no popups.
    /// </summary>
    public bool Noticeshow
    {
        get
        {
            return _noticeshow;
        }
        set
        {
            _noticeshow = value;
        }
    }

    /// <summary>
    /// Orders notices by ascending Index, so lower seq values come first after Parse sorts the
    /// list.
    /// </summary>
    protected class NoticeComparer : IComparer<NoticeInfo>
    {
        public int Compare(NoticeInfo x, NoticeInfo y)
        {
            return x.Index.CompareTo(y.Index);
        }
    }

    /// <summary>
    /// One notice entry from the server: either a message to show or a settings record carried in
    /// the title.
    /// </summary>
    public class NoticeInfo
    {
        public bool IsRubyEvent { get; set; }
        /// <summary>
        /// Parse sets this to true first; the settings branches that set it to false keep those
        /// entries out of ShowNotice and Notice_Info.
        /// </summary>
        public bool IsNeedToShow { get; private set; }
        public long Index { get { return _index; } }
        public string Title { get { return _title; } }
        public string Content { get { return _content; } }
        public bool ShowEvent { get { return _showEventImage; } }
        public int EventImage { get { return _eventImage; } }

        private long _index;
        private string _title = string.Empty;
        private string _content = string.Empty;
        private bool _showEventImage;
        private int _eventImage;

        public void Parse(Hashtable json)
        {
            IsNeedToShow = true;

            // seq, title and message are read without null checks, so each must be present; event
            // is optional and leaves EventImage at 0 when it is missing.
            _index = Convert.ToInt64(json["seq"].ToString());
            if (json["event"] != null)
            {
                _eventImage = Convert.ToInt32(json["event"].ToString());
            }


            // Title and message arrive Base64Url-encoded; they are decoded to bytes and then read
            // as UTF-8 text.
            byte[] titleBytes = BraroRa.Utils.Base64UrlDecode(json["title"].ToString());
            _title = Encoding.UTF8.GetString(titleBytes);

            byte[] contentBytes = BraroRa.Utils.Base64UrlDecode(json["message"].ToString());
            _content = Encoding.UTF8.GetString(contentBytes);

            // The prefix checks run in order and the first match wins. The value is read at a
            // fixed offset just past the prefix: "ads_order:" is 10 characters, so only the single
            // digit at index 10 is used.
            if (_title.StartsWith("ads_order:"))
            {
                int adOrder = Convert.ToInt32(_title.Substring(10, 1));
                GameDataManager.inst.Ads_Order = adOrder;
                IsNeedToShow = false;
            }
            else if (_title.StartsWith("android_link:"))
            {
                GameDataManager.inst.strAndroidLink = _title.Substring(13, _title.Length - 13);
                IsNeedToShow = false;
            }
            else if (_title.StartsWith("ios_link:"))
            {
                GameDataManager.inst.strAppleLink = _title.Substring(9, _title.Length - 9);
                IsNeedToShow = false;
            }

            else if (_title.StartsWith("version:"))
            {
                // Reads exactly three digits, so "version:105" gives 105. A value above
                // GameDataManager.inst.Version flags an update both in memory and in PlayerPrefs
                // "update".
                int Version = Convert.ToInt32(_title.Substring(8, 3));
                if (GameDataManager.inst.Version < Version)
                {
                    GameDataManager.inst.nUpdate = 1;
                    PlayerPrefs.SetInt("update", 1);
                }
                else
                {
                    GameDataManager.inst.nUpdate = 0;
                    PlayerPrefs.SetInt("update", 0);
                }

                IsNeedToShow = false;
            }

            else if (_title.StartsWith("admob:"))
            {
                // Comma-separated values are stored one per key, so "admob:1,0" writes admob1 = 1
                // and admob2 = 0.
                string[] str = _title.Substring(6).Split(',');
                for (int i = 0; i < str.Length; i++)
                {
                    int admob = Convert.ToInt32(str[i]);
                    string strAdmob = "admob" + (i + 1).ToString();
                    PlayerPrefs.SetInt(strAdmob, admob);
                }

                IsNeedToShow = false;
            }
            else if (_title.StartsWith("review_stage:"))
            {
                string[] str = _title.Substring(13).Split(',');
                GameDataManager.inst.nReviewStage = new int[str.Length];

                for (int i = 0; i < str.Length; i++)
                {
                    // Each stored value is one less than the given value, so "review_stage:3,7"
                    // gives {2, 6}.
                    GameDataManager.inst.nReviewStage[i] = Convert.ToInt32(str[i])-1;

                }
                IsNeedToShow = false;
            }
            else if (_title.StartsWith("continue_fail:"))
            {
                int condition = Convert.ToInt32(_title.Substring(14, 1));
                GameDataManager.inst.nContinue_Fail = condition;
                IsNeedToShow = false;
            }
            else if (_title.StartsWith("interstitial_start:"))
            {
                // The prefix is 19 characters long. With 21 or more characters two digits are
                // read, otherwise one, so "interstitial_start:12" stores 11 and
                // "interstitial_start:5" stores 4.
                int show = 11;
                if (_title.Length >= 21)
                { show = Convert.ToInt32(_title.Substring(19, 2)); }
                else { show = Convert.ToInt32(_title.Substring(19, 1)); }
                GameDataManager.inst.nInterstitial_start = show - 1;
                IsNeedToShow = false;
            }
            else if (_title.StartsWith("push:"))
            {
              int push =  Convert.ToInt32(_title.Substring(5, 1));
            }
            else if (_title.StartsWith("rankreward:"))
            {
                // Replaces the rank reward array with one int per comma-separated value, kept as
                // given.
                string[] str = _title.Substring(11).Split(',');
                GameDataManager.inst.nRankReward = new int[str.Length];
                
                for (int i = 0; i < str.Length; i++)
                {
                    GameDataManager.inst.nRankReward[i] = Convert.ToInt32(str[i]);
                    
                }
                IsNeedToShow = false;
            }
            else if (_title.StartsWith("RankRewadBool:"))
            {
                // A 0 clears bRankReward; any other digit sets it.
                int bGet = Convert.ToInt32(_title.Substring(14, 1));

                if (bGet == 0)
                { GameDataManager.inst.bRankReward = false; }
                else { GameDataManager.inst.bRankReward = true; }
                IsNeedToShow = false;
            }
            else if(_title.StartsWith("heartcool:"))
            {
                // Exactly two digits are read, so "heartcool:30" gives 30.
                int cooltime = Convert.ToInt32(_title.Substring(10, 2));
                GameDataManager.inst.HeartCoolTime = cooltime;
                IsNeedToShow = false;
            }
            else if (_title.StartsWith("LimitHeart:"))
            {
                // Three digits are read into UnLimitedHeart.
                int limithearts = Convert.ToInt32(_title.Substring(11, 3));
                GameDataManager.inst.UnLimitedHeart = limithearts;
                IsNeedToShow = false;
            }
            else if (_title.StartsWith("localpush:"))
            {
                int localpush = Convert.ToInt32(_title.Substring(10, 1));
                GameDataManager.inst.LocalPush = localpush;
                IsNeedToShow = false;
            }
        }
    }

    private void Initialize()
    {
        // The popup prefab is loaded once here and cloned for every notice that ShowNotice
        // displays.
        _template = Resources.Load("NOTICE_POPUP") as GameObject;

        // The checked list lasts only one day. If the saved day code differs from today's, the old
        // list is ignored and today's code is kept for the next Save.
        int dayCode = BraroRa.Time.GetDayCode(System.DateTime.UtcNow);
        string saved = PlayerPrefs.GetString("Notice", string.Empty);
        if (saved != string.Empty)
        {
            Hashtable json = BraroRa.JSON.JsonDecode(saved) as Hashtable;
            _daycode = Convert.ToInt32(json["daycode"].ToString());
            if (_daycode == dayCode)
            {
                string[] checkedList = json["checked"].ToString().Split(',');
                for (int i = 0; i < checkedList.Length; i++)
                {
                    _checkedList.Add(Convert.ToInt32(checkedList[i]));
                }
            }
            else
            {
                _daycode = dayCode;
            }
        }
        else
        {
            _daycode = dayCode;
        }


    }

    /// <summary>
    /// Returns the content of the entry with the lowest seq after sorting, or an empty string when
    /// the list is empty or that entry is a settings record.
    /// </summary>
    public string Notice_Info()
    {
        if (_noticeList.Count <= 0)
            return string.Empty;

        if (_noticeList[0].IsNeedToShow)
            return _noticeList[0].Content.ToString();

        return string.Empty;
    }

    /// <summary>
    /// Works like Notice_Info but reads the second entry in seq order, so it needs at least two
    /// entries.
    /// </summary>
    public string Notice_Info_English()
    {
        if (_noticeList.Count <= 1)
            return string.Empty;

        if (_noticeList[1].IsNeedToShow)
            return _noticeList[1].Content.ToString();

        return string.Empty;
    }

    public void ShowNotice()
    {
        // Runs at most once until ReShow is set back to false. The flag is set before the
        // Noticeshow check, so a suppressed call still counts.
        if (_show == true)
            return;

        _show = true;

        if (_noticeshow == false)
        {
            Debug.Log("_notice Count? : " + _noticeList.Count);
            if (_noticeList.Count <= 0) return;

            foreach (var info in _noticeList)
            {
                if (info.IsNeedToShow == false)
                    continue;

                // Each visible notice gets its own popup at the world origin, with its text
                // written to the Label_Notice child label.
                var noticeBoard = GameObject.Instantiate(_template);
                noticeBoard.transform.position = new Vector3(0.0f, 0.0f, 0.0f);

                var content = noticeBoard.transform.Find("Label_Notice");
                content.GetComponent<UILabel>().text = info.Content.ToString();
            }
        }
    }

    public int GetBoardCount()
    {
        return _noticeBoardStack.Count;
    }

    public void PopNoticeBoard()
    {
        // Stack.Pop throws on an empty stack, unlike BackButtonClicked, which checks the count
        // first.
        _noticeBoardStack.Pop();
    }

    public void BackButtonClicked()
    {
        GameObject current = _noticeBoardStack.Count > 0 ? _noticeBoardStack.Pop() : null;
        if (current != null)
        {
            
        }

    }

    /// <summary>
    /// Rebuilds the list from root["notice"], which must be an ArrayList of Hashtables. Entries
    /// whose seq is already checked are left out, and bNoticeComplete is raised before the sort.
    /// </summary>
    public void Parse(Hashtable root)
    {
        _noticeList.Clear();
        _optionNoticeList.Clear();

        ArrayList notice = root["notice"] as ArrayList;
        foreach (Hashtable item in notice)
        {
            NoticeInfo info = new NoticeInfo();
            info.Parse(item);

            if (_checkedList.Contains(info.Index) == false)
            {
                _noticeList.Add(info);
            }
        }

        GameDataManager.inst.bNoticeComplete = true;
        _noticeList.Sort(new NoticeComparer());
    }

    /// <summary>
    /// Rejects a seq that is already checked with an InvalidOperationException, then saves the list
    /// at once.
    /// </summary>
    public void AddChecked(long index)
    {
        if (_checkedList.Contains(index) == true)
        {
            throw new InvalidOperationException("Duplicated chekced notice index");
        }

        _checkedList.Add(index);
        Save();
    }

    /// <summary>
    /// Removes the first entry with a matching seq; the break right after Remove stops the foreach
    /// from going on over the changed list.
    /// </summary>
    public void RemoveList(long index)
    {
        if (_noticeList.Count > 0)
        {
            foreach (NoticeInfo info in _noticeList)
            {
                if (info.Index == index)
                {
                    _noticeList.Remove(info);
                    break;
                }
            }

        }
    }

    /// <summary>
    /// Writes today's day code and the checked seq values as a comma-joined string (for example [3,
    /// 7] becomes "3,7") into PlayerPrefs "Notice" as JSON.
    /// </summary>
    public void Save()
    {
        Hashtable json = new Hashtable();
        json.Add("daycode", _daycode);

        int count = _checkedList.Count;
        StringBuilder builder = new StringBuilder(64);
        for (int i = 0; i < count; i++)
        {
            if (i < count - 1)
            {
                builder.Append(string.Format("{0},", _checkedList[i]));
            }
            else
            {
                builder.Append(_checkedList[i].ToString());
            }
        }
        json.Add("checked", builder.ToString());

        PlayerPrefs.SetString("Notice", BraroRa.JSON.JsonEncode(json));
    }

    private static NoticeManager _instance;

    private List<NoticeInfo> _noticeList = new List<NoticeInfo>();
    private List<NoticeInfo> _optionNoticeList = new List<NoticeInfo>();
    /// <summary>
    /// Seq values passed to AddChecked today; Parse skips them, and Initialize restores them from
    /// PlayerPrefs.
    /// </summary>
    private List<long> _checkedList = new List<long>();
    private Stack<GameObject> _noticeBoardStack = new Stack<GameObject>();

    private bool _show;
    private int _daycode;
    private GameObject _template;
    private bool _noticeshow;
}

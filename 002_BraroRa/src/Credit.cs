/*
 * Watches the four credit buttons for a hidden press sequence. When the sequence completes, it
 * sets money to 1000000, lives to 10 and the stored stage value. Each step's handler checks the
 * flags and counts left by the earlier steps. A wrong press on buttons 0 to 2 resets all of them
 * through Init.
 */
using UnityEngine;

public class Credit : MonoBehaviour {
    public tk2dUIItem btn_0;
    public tk2dUIItem btn_1;
    public tk2dUIItem btn_2;
    public tk2dUIItem btn_3;

    bool _0;
    bool _1;
    bool _2;
    bool _3;
    int _0Count;
    int _1Count;
    int _2Count;
    int _3Count;

    private void OnEnable()
    {
        btn_0.OnClick += _0Clear;
        btn_1.OnClick += _1Clear;
        btn_2.OnClick += _2Clear;
        btn_3.OnClick += _3Clear;
        Init();
    }
    private void OnDisable()
    {
        btn_0.OnClick -= _0Clear;
        btn_1.OnClick -= _1Clear;
        btn_2.OnClick -= _2Clear;
        btn_3.OnClick -= _3Clear;
    }

    private void Init()
    {
        _0 = false;
        _1 = false;
        _2 = false;
        _3 = false;
        _0Count = 0;
        _1Count = 0;
        _2Count = 0;
        _3Count = 0;
    }

    /// <summary>
    /// Only the first press of button 0 counts, because a second press fails the check and resets
    /// the sequence.
    /// </summary>
    private void _0Clear()
    {
        _0Count++;
        if(_0Count == 1 && !_0)
        {
            _0 = true;
        }
        else
        {
            Init();
        }
        
    }

    private void _1Clear()
    {
        _1Count++;
        if(_0Count == 1 && _0 && !_1 && _1Count == 1)
        {
            _1 = true;
        }
        else
        {
            Init();
        }
    }

    private void _2Clear()
    {
        _2Count++;
        if(_1Count == 1 && _1 && !_2 && _2Count == 1)
        {
            _2 = true;
        }
        else
        {
            Init();
        }
    }

    private void _3Clear()
    {
        // Button 3 must be pressed twice after buttons 0, 1 and 2 were each pressed once: the
        // sequence 0,1,2,3,3 brings this count to 2. A failed check here does not call Init, so
        // presses after the reward change nothing.
        _3Count++;
        if(_2Count == 1 && _2 && !_3 && _3Count == 2)
        {
            _3 = true;
            MoneyData.SetValue("1000000");
            LifeData.SetValue("10");
            PlayerPrefs.SetString(TextMeshExtension.Encryption("stage"), TextMeshExtension.Encryption("100")); 
        }
    }

}

/*
 * Runs a ten-day daily reward calendar. DayCheckAndStart compares today's date with the saved
 * claim day, and on a new day it advances the stored day counter and opens the panel. Open stamps
 * the earlier days at once, shows the top-bar amount minus today's reward, then starts the
 * TodayReward coroutine, which animates today's stamp after a second. The tween callback
 * StampTweenEnd credits the reward for guests and refreshes the top bar. closeDelay stops the
 * confirm button from hiding the panel while the stamp is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;


public class DayRewardPanelManager : MonoBehaviour
{
    private GameInformationStorage GIS;
    private MenuSceneManager _menuScene;

    GameObject _targetObj = null;

    /// <summary>
    /// Length of the cycle used by DayCheckAndStart. The counter runs 1 to _dayMax and indexes
    /// _dayList and _rewardAmount as counter - 1, and both hold ten entries.
    /// </summary>
    private int _dayMax = 10;

    bool closeDelay = false;

    private StringBuilder sb = new StringBuilder();

    private List<GameObject> _dayList;
    /// <summary>
    /// The reward for day n sits at index n - 1, e.g. day 3 gives 500 gold and day 9 gives 1 holy
    /// grail, following the type branches in StampTweenEnd.
    /// </summary>
    private int[] _rewardAmount = { 2, 500, 500, 1000, 5, 2000, 3000, 10, 1, 20 };

    Vector3 _stampPosition;

    bool _isGuest = false;

    int _today = 0;

    private void Awake()
    {
        GIS = GameInformationStorage.GetSharedInstance();

        _dayList = new List<GameObject>();
        // Children are named "Sprite (1Day)" to "Sprite (10Day)", so _dayList[0] is day 1.
        for (int i = 1; i < 11; ++i)
        {
            string name = "Sprite (" + i + "Day)";
            _dayList.Add(transform.FindChild(name).gameObject);
        }

        for (int i = 0; i < _dayList.Count; ++i)
        {
            _dayList[i].transform.FindChild("Sprite (Stamp)").gameObject.SetActive(false);
        }

        _stampPosition = transform.FindChild("TweenPos").transform.localPosition;
        UIButton confirmBtn = transform.FindChild("Button (Confirm)").GetComponent<UIButton>();

        UIEventListener.Get(confirmBtn.gameObject).onClick += ProcessCloseButton;
        // The panel starts hidden, so Start runs only on first activation. Open therefore resolves
        // _menuScene itself before using it.
        this.gameObject.SetActive(false);
    }

    void Start()
    {
        if (_menuScene == null)
        {
            _menuScene = transform.parent.GetComponent<MenuSceneManager>();
        }
    }

    public void Open(bool isGuest = false)
    {
        NL.Log("Daily Reward Open " + isGuest);

        if (_menuScene == null)
        {
            _menuScene = transform.parent.GetComponent<MenuSceneManager>();
        }

        SetLanguage();
        _isGuest = isGuest;

        _today = int.Parse(DefineManager.Instance().GetDefine(DefineType.DailyReward).ToString());
        // Until the stamp lands, the top bar shows the stored balance XORed with
        // Constants.davinci, less today's reward; e.g. on day 3 the gold label shows that value
        // minus 500. RefreshGoodsLabel in StampTweenEnd replaces it. Days 1 and 9 have no top-bar
        // label to adjust.
        if (_today == 2 || _today == 4 || _today == 6)
        {
            _menuScene._topPanelManager._blackSoulLabel.text = ((GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci) - _rewardAmount[_today - 1]).ToString("n0");
        }
        else if (_today == 3 || _today == 7)
        {
            _menuScene._topPanelManager._goldLabel.text = ((GameInformationStorage.GetSharedInstance().GetGold() ^ Constants.davinci) - _rewardAmount[_today - 1]).ToString("n0");
        }
        else if (_today == 5 || _today == 8 || _today == 10)
        {
            _menuScene._topPanelManager._RedSoulLabel.text = ((GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci) - _rewardAmount[_today - 1]).ToString("n0");

        }

        // Days before today get their stamp and dark overlay at once; with _today 4 that is days 1
        // to 3.
        for (int i = 1; i < _today; ++i)
        {
            _dayList[i - 1].transform.FindChild("Sprite (Stamp)").gameObject.SetActive(true);
            _dayList[i - 1].transform.FindChild("Sprite (Black)").gameObject.SetActive(true);
        }

        transform.localPosition = Vector3.zero;
        this.gameObject.SetActive(true);
        StartCoroutine("TodayReward");
    }

    public void SetLanguage()
    {
        transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(237);
        transform.FindChild("Button (Confirm)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(213);
    }

    IEnumerator TodayReward()
    {
        closeDelay = true;

        // The one-second wait lets the panel show before the stamp drops. closeDelay is already
        // set, so the confirm button cannot hide the panel meanwhile.
        yield return new WaitForSeconds(1.0f);

        GameObject stamp = _dayList[_today - 1].transform.FindChild("Sprite (Stamp)").gameObject;
        stamp.transform.localPosition = _stampPosition;
        // The stamp starts five times larger at the TweenPos spot and tweens to local zero and
        // unit scale. The end of the position tween calls StampTweenEnd.
        stamp.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
        stamp.gameObject.SetActive(true);
        TweenManager.GetSharedInstance().PositionEase(stamp, TweenManager.EaseType.Linear, Vector3.zero, 0.16f, true, StampTweenEnd);
        TweenManager.GetSharedInstance().ScaleEase(stamp, TweenManager.EaseType.EaseOutSine, Vector3.one, 0.15f, null);
    }

    void StampTweenEnd()
    {
        closeDelay = false;
        _dayList[_today - 1].transform.FindChild("Sprite (Black)").gameObject.SetActive(true);
        // Rewards are credited here only for guests. For other players this method only updates
        // the visuals and the top bar.
        if (_isGuest)
        {
            if (_today == 1)
            {   // pot
                GIS.AddPotion(_rewardAmount[_today - 1]);
            }
            else if (_today == 2 || _today == 4 || _today == 6)
            {   // Black
                GIS.AddBlackSoul(_rewardAmount[_today - 1]);
            }
            else if (_today == 3 || _today == 7)
            {   // Gold
                GIS.AddGold(_rewardAmount[_today - 1]);
            }
            else if (_today == 5 || _today == 8 || _today == 10)
            {   // Red
                GIS.AddRedSoul(_rewardAmount[_today - 1]);
            }
            else
            {   // 부활
                // Any day not matched above, which within 1 to 10 is only day 9, gives holy
                // grails.
                GIS.AddHolyGrail(_rewardAmount[_today - 1]);
            }
        }

        _menuScene._topPanelManager.RefreshGoodsLabel();
    }

    public void DayCheckAndStart()
    {
        // Builds a day key of year, two-digit month and two-digit day appended without separators.
        // It is compared as an int, so the saved value must parse as one.
        sb.Remove(0, sb.Length);
        sb.Append(System.DateTime.Today.Year);
        sb.Append(System.DateTime.Today.Month.ToString("00"));
        sb.Append(System.DateTime.Today.Day.ToString("00"));
        string day = sb.ToString();

        string savedDay = DefineManager.Instance().GetDefine(DefineType.DayRewardDay) as string;

        if (int.Parse(savedDay) != int.Parse(day))                                               // 받은날짜가 틀리면
        {
            // Saving today's key first makes later calls on the same day do nothing.
            DefineManager.Instance().SetDefine(DefineType.DayRewardDay, day);
            // The device-date path is the guest's: each new day moves the calendar on (1 to 10,
            // then round again) and the reward is credited here.
            DefineManager.Instance().SetDefine(DefineType.DailyReward, (int.Parse(DefineManager.Instance().GetDefine(DefineType.DailyReward).ToString()) % _dayMax + 1));
            Open(true);
        }
    }

    public void ProcessCloseButton(object ob)
    {
        // While the stamp animation is pending the panel stays up, but IsDailyReward is still set
        // to "false" on every click.
        if (closeDelay == false)
        {
            this.gameObject.SetActive(false);
        }

        DefineManager.Instance().SetDefine(DefineType.IsDailyReward, "false");
    }

    /// <summary>
    /// Labels an item slot as "x" plus the count, e.g. 500 gives "x500", and sets the icon and its
    /// fixed pixel size by reward type. Types not listed fall back to the potion icon.
    /// </summary>
    private void SetDayRewardItem(GameObject go, Constants.DAYREWARD_TYPE rewardType, int itemNum)
    {
        sb.Remove(0, sb.Length);
        sb.Append("x");
        sb.Append(itemNum);

        go.transform.FindChild("Label").GetComponent<UILabel>().text = sb.ToString();
        UISprite itemSprite = go.transform.FindChild("Sprite (Reward)").GetComponent<UISprite>();

        switch (rewardType)
        {
            case Constants.DAYREWARD_TYPE.BLUESOUL:
                itemSprite.spriteName = "Img_BlackSoul0";               // 블랙소울
                itemSprite.width = 64;
                itemSprite.height = 64;
                break;

            case Constants.DAYREWARD_TYPE.GOLD:
                itemSprite.spriteName = "Img_Gold0";                    // 금화
                itemSprite.width = 54;
                itemSprite.height = 54;
                break;
            case Constants.DAYREWARD_TYPE.REDPOTION:
                itemSprite.spriteName = "Img_ItemPotion";               // 빨간약
                itemSprite.width = 72;
                itemSprite.height = 72;
                break;
            case Constants.DAYREWARD_TYPE.REDSOUL:
                itemSprite.spriteName = "Img_RedSoul0";                 // 레드소울
                itemSprite.width = 66;
                itemSprite.height = 66;
                break;
            case Constants.DAYREWARD_TYPE.RESULRRECTION:
                itemSprite.spriteName = "Img_ItemHolyGrail";            // 성배
                itemSprite.width = 96;
                itemSprite.height = 73;
                break;

            default:
                itemSprite.spriteName = "Img_ItemPotion";               // 빨간약
                itemSprite.width = 72;
                itemSprite.height = 72;
                break;
        }
    }
}

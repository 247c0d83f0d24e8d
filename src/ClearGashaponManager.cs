/*
 * Runs the reward screen after a stage clear. Start rolls a random bonus, credits it at once and
 * begins a delayed spin of the item box, which Update drives frame by frame. When the spin ends,
 * OpenBox and ShowBonusInfo play the opening effects, show the bonus amount and then reveal the
 * main-menu and restart buttons. The rest are button handlers: a red-soul roulette that multiplies
 * the bonus, a paged shop, payment result handling and scene changes. All share selectItemType and
 * bonusGoodsAmount, which SetBonusItem must set before any of these run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public class ClearGashaponManager : MonoBehaviour 
{
    public UIPanel panelBonus;
    public UIPanel panelNumber;

    public GameObject itemBox;
    public GameObject bonusFriendInfo;
    public GameObject bonusGoodsInfo;
    public GameObject RedSoulInfo;

    public GameObject popupGashapon;
    public GameObject popupShop;
    public GameObject popupInAppConfirm;
    public GameObject popupOk;
    public GameObject popupMissGoodsOk;
    public GameObject popupQuit;
    public GameObject collSkip;

    public UIImageButton buttonGoMain_1;
    public UIImageButton buttonGoMain_2;
	public UIImageButton buttonRestart_1;
	public UIImageButton buttonRestart_2;
    public UIImageButton buttonYes;
    public UIImageButton buttonNo;
    public UIImageButton buttonBack;
    public UIImageButton buttonNext;
    public UIImageButton buttonCancel;
    public UIImageButton buttonInAppYes;
    public UIImageButton buttonInAppNo;
    public UIImageButton buttonOk;
    public UIImageButton buttonMissGoodsOk;
    public UIImageButton buttonQuitYes;
    public UIImageButton buttonQuitNo;
    public List<UIImageButton> listButtonBuy;
    public List<String> listKoreanMessage;

    /// <summary>
    /// Bonus kinds stored in selectItemType; both gold kinds share one visual and reward path.
    /// </summary>
    private const int BONUS_ITEM_TYPE_GOLD_MINI = 0;
    private const int BONUS_ITEM_TYPE_GOLD_BIG = 1;
    private const int BONUS_ITEM_TYPE_BLACK_SOUL = 2;
    private const int BONUS_ITEM_TYPE_RED_SOUL = 3;

    /// <summary>
    /// Red souls taken for one roulette spin in ProcessButtonYes.
    /// </summary>
    private const int PRICE_RED_SOUL_GASHA = 2;

    private const float DURATION_BOX_ROTATE = 3.0f;
    private const float DURATION_GASHA_ROTATE = 5.0f;

    /// <summary>
    /// Stays -1 until ProcessButtonBuy parses a shop button name into it.
    /// </summary>
    private int buyItemIndex = -1;
    private int selectItemType;
    private int bonusGoodsAmount;
    private float startTime;
    /// <summary>
    /// Both flags start true, so Update does nothing until RunBoxRotation or RunRoulette clears
    /// one.
    /// </summary>
    private bool isRotateActionEnded = true;
    private bool isRouletteEnded = true;
    /// <summary>
    /// Sent as the purchase amount when a payment succeeds, and reset to 0 when it fails.
    /// </summary>
    private int buyAmount = 0;
	/// <summary>
	/// Allows one repost of a failed payment log; see WaitForPaymentLogInfo.
	/// </summary>
	private int paymentLogCounter = 0;
	private bool isReservedGoMain = false;

    void Awake() 
    {
    }

    // Use this for initialization
    void Start() 
    {
        // A skip press in an earlier scene may have left timeScale changed, so it is reset before
        // any timed waits start.
        Time.timeScale = 1.0f;
		// The bonus must be rolled here, before OpenBox and ShowBonusInfo read selectItemType and
		// bonusGoodsAmount.
		SetBonusItem();
        StartCoroutine(RunBoxRotation());
    }

    // Update is called once per frame
    void Update() 
    {
        // While the roulette spins, the two number strips act as a loop. Whichever strip first has
        // fallen to world y 298.75 or lower is moved up 880 local units. The else-if limits this
        // to one strip per frame.
        if (!isRouletteEnded) {
            if (GameObject.Find("NumberSprites_0").transform.position.y <= 298.75) {
                GameObject.Find("NumberSprites_0").transform.localPosition = new Vector3(0, GameObject.Find("NumberSprites_0").transform.localPosition.y + 880f, 0);
            }
            else if (GameObject.Find("NumberSprites_1").transform.position.y <= 298.75) {
                GameObject.Find("NumberSprites_1").transform.localPosition = new Vector3(0, GameObject.Find("NumberSprites_1").transform.localPosition.y + 880f, 0);
            }
        }
        if (isRotateActionEnded == false) {
            // Lerp clamps t at 1, so after DURATION_BOX_ROTATE seconds the yaw stays at 540
            // degrees. Its quaternion y is sin(270°) = -1, which is the value the next check waits
            // for.
            itemBox.gameObject.transform.localRotation = Quaternion.Euler(Vector3.Lerp(new Vector3(0, 180, 0), new Vector3(0, 540, 0), (Time.time - startTime) / DURATION_BOX_ROTATE));
            if (itemBox.gameObject.transform.localRotation.y == -1) {
                isRotateActionEnded = true;
                // isRotateActionEnded is set before OpenBox starts, so later frames cannot start a
                // second OpenBox.
                StartCoroutine("OpenBox");
            }
        }
    }

    IEnumerator RunBoxRotation() 
    {
        // The box holds still for half a second. Only then does startTime anchor the lerp in
        // Update.
        yield return new WaitForSeconds(0.5f);
        startTime = Time.time;
        isRotateActionEnded = false;
    }

    IEnumerator OpenBox() 
    {
        // Opening hides the skip collider and resets timeScale, so a skip press only speeds up the
        // box rotation.
        collSkip.gameObject.SetActive(false);

        Time.timeScale = 1.0f;
        itemBox.transform.GetComponent<Animation>().wrapMode = WrapMode.Once;
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_OPEN_BOX);
		
        // Gold opens with the first animation plus a gold effect. The soul types hide the coin,
        // play the second animation and fly the matching soul effect outward.
        if (selectItemType == BONUS_ITEM_TYPE_GOLD_MINI || selectItemType == BONUS_ITEM_TYPE_GOLD_BIG) {
            itemBox.transform.GetComponent<Animation>().CrossFade("Itembox_open_00");
            yield return new WaitForSeconds(0.06f);
            itemBox.transform.FindChild("GoldEff").gameObject.SetActive(true);
        }
        else {
            itemBox.transform.FindChild("Coin").gameObject.SetActive(false);
			itemBox.transform.GetComponent<Animation>().CrossFade("Itembox_open_01");
            yield return new WaitForSeconds(0.06f);
            if (selectItemType == BONUS_ITEM_TYPE_BLACK_SOUL) {
                GameObject blackSoul = itemBox.transform.FindChild("Eff_BlackSoulSmoke").gameObject;
                // The soul is put back at the origin before the tween, so it always starts from
                // the box centre.
                blackSoul.transform.FindChild("Eff_Soul").transform.localPosition = Vector3.zero;
                blackSoul.gameObject.SetActive(true);
                TweenManager.GetSharedInstance().PositionEase(blackSoul.transform.FindChild("Eff_Soul").gameObject, TweenManager.EaseType.EaseOutCubic, new Vector3(0, 0, 0.7f), 1.5f, true);
            }
            else if(selectItemType == BONUS_ITEM_TYPE_RED_SOUL) {
                GameObject redSoul = itemBox.transform.FindChild("Eff_RedSoulSmoke").gameObject;
                redSoul.transform.FindChild("Eff_Soul").transform.localPosition = Vector3.zero;
                redSoul.gameObject.SetActive(true);
                TweenManager.GetSharedInstance().PositionEase(redSoul.transform.FindChild("Eff_Soul").gameObject, TweenManager.EaseType.EaseOutCubic, new Vector3(0, 0, 0.7f), 1.5f, true);
            }
        }

        yield return new WaitForSeconds(1.2f);
        itemBox.transform.GetComponent<Animation>().wrapMode = WrapMode.Loop;
		itemBox.transform.GetComponent<Animation>().CrossFade("Itembox_idle_01");
        // After the open animation the box loops its idle animation, and the bonus text follows.
        StartCoroutine(ShowBonusInfo());
    }

    IEnumerator ShowBonusInfo()
    {
        float ShowInfoTime = 2.0f;

        yield return new WaitForSeconds(0.5f);
        if (selectItemType == BONUS_ITEM_TYPE_GOLD_MINI || selectItemType == BONUS_ITEM_TYPE_GOLD_BIG) {
            bonusGoodsInfo.transform.FindChild("Sprite (Icon)").GetComponent<UISprite>().spriteName = "Icon_Gold";
        }
            else if (selectItemType == BONUS_ITEM_TYPE_BLACK_SOUL) {
            bonusGoodsInfo.transform.FindChild("Sprite (Icon)").GetComponent<UISprite>().spriteName = "Icon_BlackSoul";
        }
            else if (selectItemType == BONUS_ITEM_TYPE_RED_SOUL) {
            bonusGoodsInfo.transform.FindChild("Sprite (Icon)").GetComponent<UISprite>().spriteName = "Icon_RedSoul";
        }
        // bonusGoodsAmount is the amount already credited by SetBonusItem.
        bonusGoodsInfo.transform.FindChild("Label (Amount)").GetComponent<UILabel>().text = "[f0ebdc]" + bonusGoodsAmount;
        bonusGoodsInfo.transform.FindChild("Label (Amount)").transform.localScale = new Vector3(25f, 25f, 25f);
        bonusGoodsInfo.gameObject.SetActive(true);
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_GAIN_ITEM_CLEAR);

        yield return new WaitForSeconds(ShowInfoTime);

        bonusGoodsInfo.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        // The friend bonus step runs only when a friend ID is set. It posts a goods update with
        // the 20 in its second amount slot and shows the friend panel for ShowInfoTime.
        if (GameInformationStorage.GetSharedInstance().GetSelectedFriendID() != string.Empty) {
            GameInformationStorage.GetSharedInstance().PostGoodsInfoToServer("http://203.0.113.10/game/CommonTable1111.php", 0, 20, 0, "ClearGashaponManager.cs -> ShowBonusInfo");
            bonusFriendInfo.gameObject.SetActive(true);
            yield return new WaitForSeconds(ShowInfoTime);
            bonusFriendInfo.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }

        // The exit buttons appear only at the end of the sequence, so the player cannot leave
        // mid-animation.
        buttonGoMain_1.gameObject.SetActive(true);
        buttonRestart_1.gameObject.SetActive(true);
    }

    IEnumerator RunRoulette()
    {
        // The multiplier odds are 25% for x1, 50% for x2, 20% for x3 and 5% for x4. Each step
        // moves the strip 110 units further, so it stops on the matching number.
        float randVal = UnityEngine.Random.value;
        float movingLength = 0f;
        int multipleNum = 0;

        if(randVal < 0.25f)
        {
            multipleNum = 1;
            movingLength = -4510f;
        }
        else if(randVal < 0.75f)
        {
            multipleNum = 2;
            movingLength = -4620f;
        }
        else if(randVal < 0.95f)
        {
            multipleNum = 3;
            movingLength = -4730f;
        }
        else
        {
            multipleNum = 4;
            movingLength = -4840f;
        }

        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_SLOT_SPIN);
        TweenManager.GetSharedInstance().PositionEase(GameObject.Find("LongPanelObject").gameObject, TweenManager.EaseType.EaseInOutCirc, new Vector3(0, movingLength, 0), DURATION_GASHA_ROTATE, true);

        // isRouletteEnded stays false for the tween's full duration, so Update keeps wrapping the
        // number strips during the spin.
        isRouletteEnded = false;
        yield return new WaitForSeconds(DURATION_GASHA_ROTATE);
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_SLOT_STOP);
        isRouletteEnded = true;

        string goodsName = string.Empty;
        if (selectItemType == BONUS_ITEM_TYPE_GOLD_MINI || selectItemType == BONUS_ITEM_TYPE_GOLD_BIG) {
            goodsName = listKoreanMessage[1];
            // The base amount was credited in SetBonusItem, so only (multipleNum - 1) times more
            // is added here. For example, a bonus of 120 at x3 adds 240 and the label shows 360.
            // At x1 nothing is added.
            GameInformationStorage.GetSharedInstance().AddGold(bonusGoodsAmount * (multipleNum - 1));
        }
        else if (selectItemType == BONUS_ITEM_TYPE_BLACK_SOUL) {
            goodsName = listKoreanMessage[2];
            GameInformationStorage.GetSharedInstance().AddBlackSoul(bonusGoodsAmount * (multipleNum - 1));
        }
        else if (selectItemType == BONUS_ITEM_TYPE_RED_SOUL) {
            goodsName = listKoreanMessage[3];
            GameInformationStorage.GetSharedInstance().AddRedSoul(bonusGoodsAmount * (multipleNum - 1));
        }
        // The message uses listKoreanMessage indices 1 to 3 for the goods name and index 4 as the
        // trailing line. It shows the total, bonusGoodsAmount * multipleNum.
        popupGashapon.transform.FindChild("Label (Info)").GetComponent<UILabel>().text = "[f0ebdc]" + goodsName + " " + bonusGoodsAmount * multipleNum + "\n" + listKoreanMessage[4];
        popupGashapon.transform.FindChild("Label (Info)").gameObject.SetActive(true);
        panelNumber.transform.FindChild("Sprite (Ui_Line)").gameObject.SetActive(true);
    }

    private void ProcessButtonYes(GameObject sender)
    {
        NL.Log("ClearGashaponManager ProcessButtonYes");
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // The red soul value compared with the price is GetRedSoul() XOR Constants.davinci, as it
        // is everywhere else in this class.
        if ((GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci) >= PRICE_RED_SOUL_GASHA) {
            buttonYes.gameObject.SetActive(false);
            buttonNo.gameObject.SetActive(false);
            popupGashapon.transform.FindChild("Sprite (Ui_TextLine)").gameObject.SetActive(false);
            popupGashapon.transform.FindChild("Label").gameObject.SetActive(false);
            // The label shows the balance minus the price before UseRedSoul runs, so it already
            // displays the post-spend count.
            RedSoulInfo.GetComponentInChildren<UILabel>().text = "[f0ebdc]" + ((GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci) - PRICE_RED_SOUL_GASHA).ToString();
            GameInformationStorage.GetSharedInstance().UseRedSoul(PRICE_RED_SOUL_GASHA);
            StartCoroutine(RunRoulette());
        }
        else {
            // With too few red souls the popup just closes, and no shop is opened from here.
            popupGashapon.gameObject.SetActive(false);
        }
    }

    private void SetShopPopupInfo()
    {
        // Exactly six shop buttons are expected, matching goods indices 0 to 5. An event type
        // other than 0, 1 or 2 leaves that button's sprites and event UI unchanged.
        for (int a = 0; a < 6; a++)
        {
            listButtonBuy[a].transform.FindChild("Label (Amount)").GetComponent<UILabel>().text = "[f0ebdc]x" + GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(a).nEventReward;
            listButtonBuy[a].transform.FindChild("Label (Price)").GetComponent<UILabel>().text = GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(a).nEventPrice + " " + listKoreanMessage[15];

            if (GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(a).nEventType == 0)
            {
                listButtonBuy[a].transform.FindChild("Sprite (Btn_Tab02)").GetComponent<UISprite>().spriteName = "Btn_Tab02";
                listButtonBuy[a].transform.FindChild("BonusEventUI").gameObject.SetActive(false);
                listButtonBuy[a].transform.FindChild("DiscountEventUI").gameObject.SetActive(false);
            }
            else if (GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(a).nEventType == 1)
            {
                listButtonBuy[a].transform.FindChild("Sprite (Btn_Tab02)").GetComponent<UISprite>().spriteName = "Btn_TabSale01";
                listButtonBuy[a].transform.FindChild("BonusEventUI").gameObject.SetActive(false);
                // Type 1 is a discount: a sale tab, an "% OFF" label from nEventRate and a sale
                // sprite chosen by nOriginIndex.
                listButtonBuy[a].transform.FindChild("DiscountEventUI/Label").GetComponent<UILabel>().text = GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(a).nEventRate + "% OFF";
                listButtonBuy[a].transform.FindChild("DiscountEventUI/Sprite (Ui_Sale)").GetComponent<UISprite>().spriteName = "Ui_Sale" + GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(a).nOriginIndex;
                listButtonBuy[a].transform.FindChild("DiscountEventUI/Sprite (Ui_Sale)").GetComponent<UISprite>().MakePixelPerfect();
                listButtonBuy[a].transform.FindChild("DiscountEventUI").gameObject.SetActive(true);
            }
            else if (GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(a).nEventType == 2)
            {
                listButtonBuy[a].transform.FindChild("Sprite (Btn_Tab02)").GetComponent<UISprite>().spriteName = "Btn_Tab02";
                // Type 2 is a bonus: a normal tab with a "+rate%" label and the discount UI
                // hidden.
                listButtonBuy[a].transform.FindChild("BonusEventUI/Label").GetComponent<UILabel>().text = "[f0ebdc]+" + GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(a).nEventRate + "%";
                listButtonBuy[a].transform.FindChild("BonusEventUI").gameObject.SetActive(true);
                listButtonBuy[a].transform.FindChild("DiscountEventUI").gameObject.SetActive(false);
            }
        }
    }

    private void ProcessButtonNo(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupGashapon.gameObject.SetActive(false);
        RedSoulInfo.gameObject.SetActive(false);
        buttonGoMain_1.gameObject.SetActive(true);
		buttonRestart_1.gameObject.SetActive(true);
		// Declining the roulette restores the state ShowBonusInfo leaves behind: exit buttons
		// shown and the bonus amount visible again.
		bonusGoodsInfo.gameObject.SetActive(true);
    }

    private void ProcessButtonCancel(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupShop.gameObject.SetActive(false);
        popupGashapon.gameObject.SetActive(true);
    }

    private void ProcessButtonBack(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // Page 1 shows buy buttons 0 to 2 and page 2 shows 3 to 5. Back and Next each hide
        // themselves and show the other.
        popupShop.transform.FindChild("Label (ListPage)").GetComponent<UILabel>().text = "[f0ebdc]1 / 2";
        buttonBack.gameObject.SetActive(false);
        buttonNext.gameObject.SetActive(true);
        for(int a=0;a<6;a++) {
            if (a < 3)
            {
                listButtonBuy[a].gameObject.SetActive(true);
            }
            else
            {
                listButtonBuy[a].gameObject.SetActive(false);
            }
        }
    }

    private void ProcessButtonNext(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupShop.transform.FindChild("Label (ListPage)").GetComponent<UILabel>().text = "[f0ebdc]2 / 2";
        buttonBack.gameObject.SetActive(true);
        buttonNext.gameObject.SetActive(false);
        for (int a = 0; a < 6; a++)
        {
            if (a < 3)
            {
                listButtonBuy[a].gameObject.SetActive(false);
            }
            else
            {
                listButtonBuy[a].gameObject.SetActive(true);
            }
        }
    }

	private void ProcessButtonOk(GameObject sender) {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupOk.gameObject.SetActive(false);
        popupGashapon.gameObject.SetActive(true);
    }

    private void ProcessButtonMissGoodsOk(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupMissGoodsOk.gameObject.SetActive(false);
        // isReservedGoMain is never set to true in this class, so the scene change here depends on
        // it being true.
        if (isReservedGoMain)
        {
            SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
            SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
			GameInformationStorage.GetSharedInstance().SetPrevStageResult(Constants.PREVIOUS_STAGE_RESULT.CLEAR);
        }
    }

    private void ProcessButtonBuy(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // The goods index comes from the button's object name. "ButtonBuy4" becomes 4. A name with
        // anything else left after removing "ButtonBuy" makes int.Parse throw.
        buyItemIndex = int.Parse(sender.name.Replace("ButtonBuy", string.Empty));

        int valueRedSoulForConfirmPopup = GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(buyItemIndex).nEventReward;

        // The confirm text joins listKoreanMessage[10], the price shown on the chosen button, and
        // the reward amount framed by messages 3, 8 and 11.
        popupInAppConfirm.transform.FindChild("Label").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[10] + " " + listButtonBuy[buyItemIndex].transform.FindChild("Label (Price)").GetComponent<UILabel>().text + "\n" + listKoreanMessage[3] + valueRedSoulForConfirmPopup + listKoreanMessage[8] + listKoreanMessage[11];
        popupShop.gameObject.SetActive(false);
        popupInAppConfirm.gameObject.SetActive(true);
    }

    private void ProcessButtonInAppNo(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupInAppConfirm.gameObject.SetActive(false);
        popupShop.gameObject.SetActive(true);
    }

    private void ProcessButtonInAppYes(GameObject sender)
    {
    }

    private void ProcessButtonSkip(GameObject sender, bool isPressed) 
    {
        // Holding skip doubles game speed and releasing restores it. OpenBox also forces it back
        // to 1.
        if (isPressed)
            Time.timeScale = 2;
        else
            Time.timeScale = 1;
    }

    public void ActiveMissGoodsPopup()
    {
        popupMissGoodsOk.gameObject.SetActive(true);
    }

    private void ProcessButtonGoMain_1(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        bonusGoodsInfo.gameObject.SetActive(false);
        SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
    }

	private void ProcessButtonGoMain_2(GameObject sender) {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupGashapon.gameObject.SetActive(false);
    }

    private void ProcessButtonRestart_1(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // Both restart buttons post goods with isFinalPost true. They differ only in the
        // isEnchantGasha flag.
        PostGoodsInfoToServer("http://203.0.113.10/game/CommonTable1111.php", true, false, callPos: "ClearGashaponManager.cs -> ProcessButtonRestart_1");
        RestartGame();
    }

    private void ProcessButtonRestart_2(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        PostGoodsInfoToServer("http://203.0.113.10/game/CommonTable1111.php", true, true, callPos: "ClearGashaponManager.cs -> ProcessButtonRestart_2");
        RestartGame();
    }

    private void RestartGame() 
    {
        // Stage and potion data are posted before the selected friend and stage state are reset.
        PostChangedInfoToServer();

        GameInformationStorage.GetSharedInstance().SetSelectedFriendID(string.Empty);
        // Time attack resets to Easy with dungeon and stage -2. Wave game resets to Hard with -1.
        // Other game types keep their current difficulty and stage.
        if (GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK) {
            GameInformationStorage.GetSharedInstance().SetCurrentDifficulty(DungeonType.Easy);
            GameInformationStorage.GetSharedInstance().SetCurrentDungeonForDifficulty((int)GameInformationStorage.GetSharedInstance().GetStageDifficulty(), -2);
            GameInformationStorage.GetSharedInstance().SetCurrentStageForDifficulty((int)GameInformationStorage.GetSharedInstance().GetStageDifficulty(), -2);
        }
        else if (GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WAVEGAME) {
            GameInformationStorage.GetSharedInstance().SetCurrentDifficulty(DungeonType.Hard);
            GameInformationStorage.GetSharedInstance().SetCurrentDungeonForDifficulty((int)GameInformationStorage.GetSharedInstance().GetStageDifficulty(), -1);
            GameInformationStorage.GetSharedInstance().SetCurrentStageForDifficulty((int)GameInformationStorage.GetSharedInstance().GetStageDifficulty(), -1);
        }

        // In a multi game no scene load happens here, so the caller stays on this screen.
        if (GameInformationStorage.GetSharedInstance().GetIsMultiGame() == false)
        {
            SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
            SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
        }
    }

    private void ProcessButtonQuitNo(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupQuit.gameObject.SetActive(false);
    }

    private void ProcessButtonQuitYes(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        Application.Quit();
    }

    public void RunProcessPaymentByResult(bool isPaySuccess)
    {
        // The popup is shown with message 4 first. Its text is then replaced with the success
        // message 13 or the failure message 12.
        popupOk.transform.FindChild("Label").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[4];
        popupOk.gameObject.SetActive(true);
        if (isPaySuccess == true)
        {
            // On success the purchased amount goes into the third amount slot of the goods post,
            // and a purchase log is sent.
            GameInformationStorage.GetSharedInstance().PostGoodsInfoToServer("http://203.0.113.10/game/CommonTable1111.php", 0, 0, buyAmount, string.Empty);
			PostPaymentLogInfoToServer("http://203.0.113.10/game/purchaselog.php", buyAmount);
            popupOk.transform.FindChild("Label").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[13];
        }
        else
        {
            buyAmount = 0;
            popupOk.transform.FindChild("Label").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[12];
            popupOk.gameObject.SetActive(true);
        }
    }

	private void PostPaymentLogInfoToServer(string url, int payCode)
	{
		// The payload is a hashtable keyed "0" that holds id and purchase. It is JSON-encoded,
		// AES-encrypted and sent as the "datas" form field.
		Hashtable jsonHash = new Hashtable();
		WWWForm form = new WWWForm();
		
        jsonHash.Add("id", GameInformationStorage.GetSharedInstance().GetUserID());
        jsonHash.Add("purchase", payCode);

		Hashtable resultHash = new Hashtable();
		resultHash.Add("0", jsonHash);
		string json = JSONPaser.Encoding(resultHash);
		
        form.AddField("datas", Encoder.AES_encrypt(json));
        WWW www = new WWW(url, form); 
        StartCoroutine(WaitForPaymentLogInfo(www, payCode));
	}
	
	IEnumerator WaitForPaymentLogInfo(WWW www, int payCode) 
	{
		yield return www;

		// The reply is decrypted and compared with "ok". Any other text counts as a failure.
		string ret = Encoder.AES_decrypt(www.text);
		if (ret != "ok") {
            // The first failure reposts once and sets the counter to 1. A second failure resets it
            // to 0 without reposting. After a successful retry the counter stays at 1, so the next
            // failure only resets it.
            if (paymentLogCounter == 0) {
                PostPaymentLogInfoToServer("http://203.0.113.10/game/purchaselog.php", payCode);
                paymentLogCounter++;
            }
            else {
                paymentLogCounter = 0;
            }
        }
    }

    private void SetBonusItem()
    {
        float randVal = UnityEngine.Random.value;
        int dungeonLevel = GetDungeonLevel();
		float multipleVal = 0f;
		// The difficulty multiplier is looked up by casting the stage difficulty to an array
		// index.
		multipleVal = Constants.bonusValOfDifficulty[(int)GameInformationStorage.GetSharedInstance().GetStageDifficulty()];

        // The odds are 75% small gold, 20% black soul, 3% big gold and 2% red soul. Random.Range
        // with int bounds excludes the upper value, so small gold rolls 100 to 149.
        if(randVal < 0.75f)
        {
            selectItemType = BONUS_ITEM_TYPE_GOLD_MINI;
            bonusGoodsAmount = UnityEngine.Random.Range(100, 150);
            // The roll is scaled by difficulty and dungeon level, then truncated. For example, 120
            // with a multiplier of 1.5 at level 4 gives 720. A dungeon level of 0 makes the bonus
            // 0.
            bonusGoodsAmount = (int)(bonusGoodsAmount * multipleVal * dungeonLevel);
            // The reward is credited right away at Start, before any animation, so leaving early
            // keeps it.
            GameInformationStorage.GetSharedInstance().AddGold(bonusGoodsAmount);
        }
        else if(randVal < 0.95f)
        {
            selectItemType = BONUS_ITEM_TYPE_BLACK_SOUL;
            bonusGoodsAmount = UnityEngine.Random.Range(100, 130);
            bonusGoodsAmount = (int)(bonusGoodsAmount * multipleVal * dungeonLevel);
			GameInformationStorage.GetSharedInstance().AddBlackSoul(bonusGoodsAmount);
        }
        else if(randVal < 0.98f)
        {
            selectItemType = BONUS_ITEM_TYPE_GOLD_BIG;
            bonusGoodsAmount = UnityEngine.Random.Range(400, 450);
            bonusGoodsAmount = (int)(bonusGoodsAmount * multipleVal * dungeonLevel);
            GameInformationStorage.GetSharedInstance().AddGold(bonusGoodsAmount);
        }
        else
        {
            selectItemType = BONUS_ITEM_TYPE_RED_SOUL;
            // The red soul roll is 1 or 2 before scaling.
            bonusGoodsAmount = UnityEngine.Random.Range(1, 3);
            bonusGoodsAmount = (int)(bonusGoodsAmount * multipleVal * dungeonLevel);
            GameInformationStorage.GetSharedInstance().AddRedSoul(bonusGoodsAmount);
       }
    }

    private int GetDungeonLevel()
    {
        // A game type other than world map, wave or time attack leaves the level at 0.
        int dungeonLevel = 0;
        int dungeonStage = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage();
        int dungeonTableIndex = GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex();

        if (GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WORLDMAP) {
            // There are nine dungeons per stage on the world map. For example, stage 2 and index 3
            // give level 2*9+3+1 = 22.
            dungeonLevel = dungeonStage * 9 + dungeonTableIndex + 1;
        }
        else if (GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WAVEGAME) {
            // Wave and time attack levels are a base plus a multiplier times the progress reached,
            // truncated to int.
            dungeonLevel = (int)(Constants.waveRewardLevelBaseVal + Constants.waveRewardMultipleVal * GameInformationStorage.GetSharedInstance().GetLastMonsterGroup());
        }
        else if (GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.TIMEATTACK) {
            dungeonLevel = (int)(Constants.timeAttackRewardLevelBaseVal + Constants.timeAttackRewardMultipleVal * GameInformationStorage.GetSharedInstance().GetMonsterKillCntForTimeAttack());
        }

        return dungeonLevel;
    }

    private void SetAndShowRedSoulInfo() 
    {
        RedSoulInfo.gameObject.SetActive(true);
        RedSoulInfo.GetComponentInChildren<UILabel>().text = "[f0ebdc]" + (GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci);
    }

    public void SetRedSoulInfo()
    {
        // The label is refreshed only while the red soul panel is active, so calls made while it
        // is hidden change nothing.
        if (RedSoulInfo.gameObject.activeSelf)
            RedSoulInfo.GetComponentInChildren<UILabel>().text = "[f0ebdc]" + (GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci);
    }

    public void PostGoodsInfoToServer(string url, bool isFinalPost, bool isEnchantGasha, string goodsType = "", int multipleNum = 1, string callPos = "")
    {
    }

    public IEnumerator WaitForGoodsInfo(WWW www, bool isFinalPost, bool isEnchantGasha, string goodsType, int multipleNum, int plusGold, int plusBlackSoul, int plusRedSoul, string callPos)
	{
		yield return new WaitForSeconds (0.0f);
    }
    
    private void PostPotionInfo()
    {
        PostPotionInfoToServer("http://203.0.113.10/game/CommonItemTable.php", (int)Constants.MaterialItemIDCase.Firebottle);
        PostPotionInfoToServer("http://203.0.113.10/game/CommonItemTable.php", (int)Constants.MaterialItemIDCase.Cureherb);
    }

    public void PostPotionInfoToServer(string url, int potionIndex)
    {
    }
    
    public IEnumerator WaitForPotionInfo (WWW www)
    {
        yield return new WaitForSeconds (0.0f);
    }
	
	public void PostStageInfoToServer (string url)
	{
    }
    
    public IEnumerator WaitForStageInfo (WWW www)
    {
        yield return new WaitForSeconds (0.0f);
    }

	public void PostChangedInfoToServer() 
	{	
        // Sends stage data first, then one potion post each for the Firebottle and Cureherb item
        // IDs.
        PostStageInfoToServer("http://203.0.113.10/game/CommonTable.php");
        PostPotionInfo();
    }
}

/*
 * Drives the end-of-stage result panel: it shows the difficulty, counts up the play statistics one
 * label at a time, reveals a clear grade based on hits taken, then shows a Next button. Open must
 * be called first; it fills the static text and starts CounterCoroutine, which runs CountTime and
 * then CountScore for each statistic in turn, waiting for each to finish. Clicking Next moves the
 * black souls earned in the run into the stored total, then SaveClearDungeon advances the saved
 * dungeon progress for the selected difficulty before the bonus scene is loaded.
 */
using UnityEngine;
using System.Collections;

public class ResultPanelManager : MonoBehaviour
{
    public enum DungeonMode
    {
        Stage,
        Wave,
        TimeAttack,
    }

    UISprite _clearRankSprite;
    UILabel _difficultyLabel;
    UISprite _difficultyIconSprite1;
    UISprite _difficultyIconSprite2;
    UILabel _playTimeLabel;
    UILabel _damageCountLabel;
    UILabel _maxComboCountLabel;
    UILabel _maxDamageLabel;
    UILabel _takeBlackSoulLabel;
    UIButton _nextButton;

    string[] _dungeonName = { "림보", "분노지옥", "이단지옥", "얼음지옥", "검수지옥" };

    /// <summary>
    /// Each child is found by its exact object name, so renaming one in the scene makes FindChild
    /// return null and the GetComponent call throw. The click handler is registered here once, so
    /// it is not added again each time the panel is opened.
    /// </summary>
    void Awake()
    {
        _clearRankSprite = transform.FindChild("Sprite (Ui_Grade)").GetComponent<UISprite>();
        _difficultyLabel = transform.FindChild("Label (difficulty)").GetComponent<UILabel>();
        _difficultyIconSprite1 = transform.FindChild("Sprite (Ui_LevelIconLeft)").GetComponent<UISprite>();
        _difficultyIconSprite2 = transform.FindChild("Sprite (Ui_LevelIconRight)").GetComponent<UISprite>();
        _playTimeLabel = transform.FindChild("Label (PlayTime)").GetComponent<UILabel>();
        _damageCountLabel = transform.FindChild("Label (DamagedCount)").GetComponent<UILabel>();
        _maxComboCountLabel = transform.FindChild("Label (BestCombo)").GetComponent<UILabel>();
        _maxDamageLabel = transform.FindChild("Label (BestDamage)").GetComponent<UILabel>();
        _takeBlackSoulLabel = transform.FindChild("Label (GetBlackSoulCount)").GetComponent<UILabel>();
        _nextButton = transform.FindChild("ButtonNext").GetComponent<UIButton>();

        UIEventListener.Get(_nextButton.gameObject).onClick += ProcessStageNextButton;
    }

    public void Open()
    {
        gameObject.SetActive(true);

        // If the difficulty matches none of the three cases, the label and icons keep whatever
        // they showed before.
        if (GameInformationStorage.GetSharedInstance().GetStageDifficulty() == DungeonType.Easy)
        {
            _difficultyLabel.text = ScriptManager.Instance.GetLabel(109);
            _difficultyIconSprite1.spriteName = "Ui_IconEasy";
            _difficultyIconSprite2.spriteName = "Ui_IconEasy";
        }
        else if (GameInformationStorage.GetSharedInstance().GetStageDifficulty() == DungeonType.Normal)
        {
            _difficultyLabel.text = ScriptManager.Instance.GetLabel(110);
            _difficultyIconSprite1.spriteName = "Ui_IconNormal";
            _difficultyIconSprite2.spriteName = "Ui_IconNormal";
        }
        else if (GameInformationStorage.GetSharedInstance().GetStageDifficulty() == DungeonType.Hard)
        {
            _difficultyLabel.text = ScriptManager.Instance.GetLabel(111);
            _difficultyIconSprite1.spriteName = "Ui_IconHard";
            _difficultyIconSprite2.spriteName = "Ui_IconHard";
        }

        // Runs after the sprite names change, so each icon is resized to match its new sprite.
        _difficultyIconSprite1.MakePixelPerfect();
        _difficultyIconSprite2.MakePixelPerfect();

        int selectedDungeonStage = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage();
        transform.FindChild("Label_PlayTime").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(139);
        transform.FindChild("Label_DamageNum").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(140);
        transform.FindChild("Label_ComboNum").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(141);
        transform.FindChild("Label_MaxDamage").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(142);
        transform.FindChild("Label_GetBlackSoul").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(143);
        _nextButton.transform.FindChild("Label_Next").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(144);

        StartCoroutine("CounterCoroutine");
    }

    /// <summary>
    /// The statistics are read once, before any counting starts, so the numbers shown do not change
    /// while the labels animate.
    /// </summary>
    IEnumerator CounterCoroutine()
    {
        yield return new WaitForSeconds(2.0f);

        double playTime = GameStageManager.GetSharedInstance().GetDoublePlayingTime();
        int damagedCnt = GameInformationStorage.GetSharedInstance().GetDamagedCnt();
        int bestCombo = GameInformationStorage.GetSharedInstance().GetBestComboCnt();
        int bestDamage = GameInformationStorage.GetSharedInstance().GetBestDamage();
        int getBlackSoulCnt = GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame();

        yield return new WaitForSeconds(0.5f);

        _playTimeLabel.gameObject.SetActive(true);
        yield return StartCoroutine(CountTime(playTime, _playTimeLabel, "[f0ebdc]"));

        _damageCountLabel.gameObject.SetActive(true);
        yield return StartCoroutine(CountScore(damagedCnt, _damageCountLabel, "[eb3213]"));
        _maxComboCountLabel.gameObject.SetActive(true);
        yield return StartCoroutine(CountScore(bestCombo, _maxComboCountLabel, "[f0ebdc]"));
        _maxDamageLabel.gameObject.SetActive(true);
        yield return StartCoroutine(CountScore(bestDamage, _maxDamageLabel, "[f0ebdc]"));
        _takeBlackSoulLabel.gameObject.SetActive(true);
        yield return StartCoroutine(CountScore(getBlackSoulCnt, _takeBlackSoulLabel, "[f0ebdc]"));

        // Grade depends only on hits taken: 0 gives SSS, 1 to 2 SS, 3 to 4 S, 5 to 6 A, 7 to 8 B,
        // and 9 or more C.
        if (damagedCnt == 0)
        {
            _clearRankSprite.spriteName = "Ui_GradeSSS";
        }
        else if (damagedCnt < 3)
        {
            _clearRankSprite.spriteName = "Ui_GradeSS";
        }
        else if (damagedCnt < 5)
        {
            _clearRankSprite.spriteName = "Ui_GradeS";
        }
        else if (damagedCnt < 7)
        {
            _clearRankSprite.spriteName = "Ui_GradeA";
        }
        else if (damagedCnt < 9)
        {
            _clearRankSprite.spriteName = "Ui_GradeB";
        }
        else
        {
            _clearRankSprite.spriteName = "Ui_GradeC";
        }
        _clearRankSprite.MakePixelPerfect();
        // Doubling the pixel-perfect scale lets the tween below shrink it back by half with an
        // elastic ease; a pixel-perfect scale of s becomes 2s and settles back at s after 0.8
        // seconds.
        _clearRankSprite.transform.localScale = new Vector3(_clearRankSprite.transform.localScale.x * 2, _clearRankSprite.transform.localScale.y * 2, 1);
        _clearRankSprite.gameObject.SetActive(true);
        transform.FindChild("Eff_ResultGradeHalo").gameObject.SetActive(true);
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_RANK);
        TweenManager.GetSharedInstance().ScaleEase(_clearRankSprite.gameObject, TweenManager.EaseType.EaseOutElastic, new Vector3(_clearRankSprite.transform.localScale.x * 0.5f, _clearRankSprite.transform.localScale.y * 0.5f, 1), 0.8f, null);
        yield return new WaitForSeconds(0.8f);
        transform.FindChild("Eff_ResultGradeHalo").gameObject.SetActive(true);
        _difficultyLabel.gameObject.SetActive(true);
        _difficultyIconSprite1.gameObject.SetActive(true);
        _difficultyIconSprite2.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.8f);
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_RANK_BUTTON);
        _nextButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts up in about 100 frames: the step is score / 100, or 1 when the score is below 100. A
    /// score of 250 steps by 2 over 125 frames, a score of 50 steps by 1 over 50 frames, and a
    /// score of 0 or less skips the loop.
    /// </summary>
    IEnumerator CountScore(int score, UILabel scoreLabel, string fontColorAndScoreSign)
    {
        int count = 0;
        int deltaScorePerFrame = score / 100 == 0 ? 1 : score / 100;
        while (count < score)
        {
            AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
            // Any key press cuts the animation short; the exact value is still written after the
            // loop.
            if (Input.anyKeyDown)
            {
                break;
            }
            count += deltaScorePerFrame;
            scoreLabel.text = fontColorAndScoreSign + count.ToString("n0");
            yield return null;
        }
        AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
        // Writes the exact score, because the last step can pass it (a score of 150 steps by 1,
        // but 199 steps by 1 too, while 250 by 2 lands exactly) and because a key press may have
        // stopped the count early.
        scoreLabel.text = fontColorAndScoreSign + score.ToString("n0");

        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Works like CountScore, but with seconds as a double, so the step is time / 100 and the label
    /// shows the elapsed time formatted as minutes, seconds and hundredths.
    /// </summary>
    IEnumerator CountTime(double time, UILabel timeLabel, string fontColor)
    {
        double count = 0;
        double deltaTimePerFrame = time / 100 == 0 ? 1 : time / 100;

        System.TimeSpan playTime = System.TimeSpan.Zero;
        string millSeconds = string.Empty;
        string colon = string.Empty;

        while (count < time)
        {
            AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
            if (Input.anyKeyDown)
            {
                break;
            }
            // Adding count seconds to the start time and then subtracting the start time leaves a
            // TimeSpan of count seconds.
            playTime = GameStageManager.GetSharedInstance().GetGameStartTime().AddSeconds(count) - GameStageManager.GetSharedInstance().GetGameStartTime();
            // The milliseconds are padded to three digits and cut to two, so 345 ms shows as
            // "34" and 45 ms as "04".
            millSeconds = playTime.Milliseconds.ToString("000").Remove(2);
            millSeconds = "0" == millSeconds ? "00" : millSeconds;
            // Pads single-digit seconds with a zero, so 65.345 seconds shows as "1:05.34".
            colon = playTime.Seconds.ToString().Length == 1 ? ":0" : ":";
            count += deltaTimePerFrame;
            timeLabel.text = fontColor + playTime.Minutes + colon + playTime.Seconds + "." + millSeconds;
            yield return null;
        }

        AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
        // Repeats the formatting for the full time, so the label ends on the exact value even if
        // the loop stopped early.
        playTime = GameStageManager.GetSharedInstance().GetGameStartTime().AddSeconds(time) - GameStageManager.GetSharedInstance().GetGameStartTime();
        colon = playTime.Seconds.ToString().Length == 1 ? ":0" : ":";
        millSeconds = playTime.Milliseconds.ToString("000").Remove(2);
        millSeconds = "0" == millSeconds ? "00" : millSeconds;
        timeLabel.text = fontColor + playTime.Minutes + colon + playTime.Seconds + "." + millSeconds;
        yield return new WaitForSeconds(0.5f);
    }

    void ProcessStageNextButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        // The souls are added before the in-game counter is reset to 0, so a second click adds
        // nothing more.
        GameInformationStorage.GetSharedInstance().AddBlackSoul(GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame());
        GameStageManager.GetSharedInstance().SetAddingBlackSoulInGame(0);

        // Saving progress happens before the scene load is requested and before the mission calls,
        // which use the best combo still held in storage.
        SaveClearDungeon();
        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_CLEAR_BONUS);
		MissionManager.Instance ().ClearStage ();
		MissionManager.Instance ().Combo (GameInformationStorage.GetSharedInstance ().GetBestComboCnt ());
    }

    void SaveClearDungeon()
    {
        NL.Log("SaveClearDungeon");

        // Gives a 1-based dungeon number with 9 dungeons per stage: stage 2, index 3 gives 2 * 9 +
        // 3 + 1 = 22.
        int currentDungeon = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage() * 9 + GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex() + 1;
        int dungeonOpen = (int)DefineManager.Instance().GetDefine(DefineType.DungeonOpen);
        DungeonType difficultType = GameInformationStorage.GetSharedInstance().GetSelectedDungeonType();

        DefineType difficultTypeDefineType = DefineType.Dungeon_Normal;
        int clearDungeon = 0;

        // Each difficulty stores its next dungeon to clear as a string define; if the type matches
        // none of these, clearDungeon stays 0 and the check below returns, since currentDungeon is
        // at least 1 for non-negative stage and index values.
        if (difficultType == DungeonType.Easy)
        {
            difficultTypeDefineType = DefineType.Dungeon_Easy;
            clearDungeon = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy) as string);
        }
        else if (difficultType == DungeonType.Normal)
        {
            difficultTypeDefineType = DefineType.Dungeon_Normal;
            clearDungeon = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Normal) as string);
        }
        else if (difficultType == DungeonType.Hard)
        {
            difficultTypeDefineType = DefineType.Dungeon_Hard;
            clearDungeon = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Hard) as string);
        }

        // Runs before the progress check, so the achievement is reported on every clear of dungeon
        // 9 or later while the player is signed in, including replays.
        if (currentDungeon >= 9 && Social.localUser.authenticated)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100, HandleAutherticated);
        }

        NL.Log("clearDungeon " + clearDungeon);
        NL.Log("currentDungeon " + currentDungeon);

        // Progress only moves when the cleared dungeon is the stored next one; replaying an
        // earlier dungeon changes nothing.
        if (clearDungeon != currentDungeon)
            return;

        // Dungeon 45, which is 5 stages of 9, ends a difficulty. Unless DungeonOpen already equals
        // 2, it stores 45 for this difficulty, switches to the enum member after it, increments
        // DungeonOpen and starts that next difficulty at dungeon 1.
        if (currentDungeon == 45)
        {
            if (dungeonOpen == 2)
                return;

            DefineManager.Instance().SetDefine(difficultTypeDefineType, currentDungeon.ToString());
            difficultTypeDefineType = difficultTypeDefineType + 1;
            ++dungeonOpen;

            DefineManager.Instance().SetDefine(DefineType.DungeonOpen, dungeonOpen);
            DefineManager.Instance().SetDefine(difficultTypeDefineType, "1");
        }
        else
        {
            // Otherwise the next dungeon becomes the stored one; clearing dungeon 22 stores "23".
            ++currentDungeon;
            DefineManager.Instance().SetDefine(difficultTypeDefineType, currentDungeon.ToString());
        }

    }

    /// <summary>
    /// Callback for the achievement report; it only logs whether the report succeeded.
    /// </summary>
    void HandleAutherticated(bool success)
    {
        NL.Log("ResultPanelManager HandleAutherticated " + success);
    }
}

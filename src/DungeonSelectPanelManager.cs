/*
 * Draws the dungeon map for the difficulty held in GameInformationStorage: five acts, shown one
 * page at a time, each with nine stage slots. Open turns the saved progress for that difficulty
 * into an act and a slot, and fills _dungeonStageList with the highest open slot per act, or -1
 * for a locked act. SetDungeon then paints buttons, connecting lines, lock sprites and the
 * selection effect, and SetDungeonStageLabel writes the act names. The back and next buttons move
 * _currentDungeonStage between pages, and a stage click stores the chosen act and slot in
 * GameInformationStorage. Open must run first, since it also fetches the MenuSceneManager that the
 * back button needs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DungeonSelectPanelManager : MonoBehaviour 
{
    private MenuSceneManager _menuSceneManager = null;

    /// <summary>
    /// One entry per act: the highest unlocked slot index, 0 to 8, or -1 when the act is locked.
    /// </summary>
    private List<int> _dungeonStageList = new List<int>();
    private List<UIButton> _dungeonSelectButtonList = new List<UIButton>();
    private List<UISprite> _dungeonClearLineSpriteList = new List<UISprite>();

    private bool _isFirstOpen = false;

    private DungeonType _selectedDungeonType;

    /// <summary>
    /// STAGE_MAX is the act count and STAGE_SLOT the slots per act. A flat progress level maps to
    /// act level / 9 and slot level % 9.
    /// </summary>
    private const int STAGE_MAX = 5;
    private const int STAGE_SLOT = 9;

    private enum DungeonStage
    {
        HELL_LIMBO = 0,     // 환락의 지옥   
        HELL_FURY = 1,      // 박탈의 지옥
        HELL_ICE = 2,       // 얼음의 성
        HELL_HERESY = 3,    // 이단
        HELL_SWORDTREE = 4, // 붉은 검의 숲
    }

    /// <summary>
    /// Act and slot of the saved progress. _selectedDungeonStage and _selectedDungeon hold the
    /// player's pick, and _currentDungeonStage holds the act on screen.
    /// </summary>
    private int _clearDugeonStage = 0;
    private int _clearDugeonIndex = 0;

    private int _selectedDungeon = 0;
    private int _selectedDungeonStage = 0;
    private int _currentDungeonStage = 0;           // 현재 표시하는 지역
    private GameObject _selectedDungeonEffect = null;

    private UIButton _backButton = null;
    private UIButton _nextButton = null;
    private UISprite _lockStageSprite = null;
    private UISprite _lockActSprite = null;
    private UILabel _backStageLabel = null;
    private UILabel _currentStageLabel = null;
    private UILabel _nextStageLabel = null;
    private UILabel _pageLabel = null;

    private void Awake()
    {
        _selectedDungeonEffect = transform.FindChild("Eff_Stage").gameObject;
        _backButton = transform.FindChild("ButtonBackDungeon").GetComponent<UIButton>();
        _nextButton = transform.FindChild("ButtonNextDungeon").GetComponent<UIButton>();

        StringBuilder sb = new StringBuilder();
        // Buttons are found as "StageMap/StageButton0" to "StageButton8", and ProcessSelectDungeon
        // reads the slot back from that name.
        for (int i = 0; i < STAGE_SLOT; ++i)
        {
            sb.Remove(0, sb.Length);
            sb.Append("StageMap/StageButton");
            sb.Append(i.ToString());

            _dungeonSelectButtonList.Add(transform.FindChild(sb.ToString()).GetComponent<UIButton>());
            UIEventListener.Get(_dungeonSelectButtonList[i].gameObject).onClick += this.ProcessSelectDungeon;
        }

        // Eight lines sit between the nine slots. SetDungeon shows line i once slot i + 1 is open.
        for (int i = 0; i < STAGE_SLOT - 1; ++i)
        {
            sb.Remove(0, sb.Length);
            sb.Append("StageMap/LineOn");
            sb.Append(i.ToString());

            _dungeonClearLineSpriteList.Add(transform.FindChild(sb.ToString()).GetComponent<UISprite>());
        }

        _lockStageSprite = transform.FindChild("Sprite (Ui_Lock)").GetComponent<UISprite>();
        _lockActSprite = transform.FindChild("Sprite (Txt_LockAct)").GetComponent<UISprite>();

        _backStageLabel = transform.FindChild("Label (BackDungeon)").GetComponent<UILabel>();
        _currentStageLabel = transform.FindChild("Label (CurrentDungeon)").GetComponent<UILabel>();
        _nextStageLabel = transform.FindChild("Label (NextDungeon)").GetComponent<UILabel>();
        _pageLabel = transform.FindChild("Label (ListPage)").GetComponent<UILabel>();


        transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(178);

        UIEventListener.Get(_backButton.gameObject).onClick += this.ProcessBackButton;
        UIEventListener.Get(_nextButton.gameObject).onClick += this.ProcessNextButton;
    }

    public void Open()
    {
        if (_menuSceneManager == null)
            _menuSceneManager = transform.parent.parent.parent.parent.GetComponent<MenuSceneManager>();


        _selectedDungeonType = GameInformationStorage.GetSharedInstance().GetSelectedDungeonType(); 

        string savedLevel = string.Empty;
        // The difficulty must be Easy, Normal or Hard and its saved value must parse as an int, or
        // int.Parse throws.
        if (_selectedDungeonType == DungeonType.Easy)
        {
            savedLevel = DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy) as string;
        }
        else if (_selectedDungeonType == DungeonType.Normal)
        {
            savedLevel = DefineManager.Instance().GetDefine(DefineType.Dungeon_Normal) as string;
        }
        else if (_selectedDungeonType == DungeonType.Hard)
        {
            savedLevel = DefineManager.Instance().GetDefine(DefineType.Dungeon_Hard) as string;
        }

        int clearLevel = int.Parse(savedLevel) - 1;
        // Saved values of 0 or 1 both give level 0, the first slot of the first act.
        clearLevel = Mathf.Max(0, clearLevel);

        // E.g. a saved 12 gives level 11: act 1, slot 2, both zero-based.
        _clearDugeonStage = clearLevel / STAGE_SLOT;
        _clearDugeonIndex = clearLevel % STAGE_SLOT;

        _currentDungeonStage = clearLevel / STAGE_SLOT;
        _selectedDungeonStage = clearLevel / STAGE_SLOT;

        _dungeonStageList.Clear();
        // Each pass peels one act off the level. With level 11 the list becomes 8, 2, -1, -1, -1,
        // and _selectedDungeon ends as 2, the slot in the last act reached.
        for (int i = 0; i < STAGE_MAX; ++i)
        {
            if (clearLevel < 0)
            {
                _dungeonStageList.Add(-1);
            }
            else if(clearLevel < STAGE_SLOT)
            {
                _dungeonStageList.Add(clearLevel);
                _selectedDungeon = clearLevel;
            }
            else
            {
                _dungeonStageList.Add(STAGE_SLOT - 1);
            }
            
            clearLevel -= STAGE_SLOT;
        }

        // The last act has no next page. The back button is not changed here, because stepping
        // back from the first act leaves for the dungeon type menu.
        if (_currentDungeonStage == STAGE_MAX - 1)
        {
            _nextButton.gameObject.SetActive(false);
        }
        else
        {
            _nextButton.gameObject.SetActive(true);
        }

        SetDungeon();

        // The saved progress becomes the default pick until a slot is clicked.
        GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage(_clearDugeonStage);
        GameInformationStorage.GetSharedInstance().SetSelectedDungeonIndex(_clearDugeonIndex);

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Re-runs Open's progress calculation and refreshes the title and act names, but not the
    /// buttons or sprites. It also moves _currentDungeonStage back to the act of the saved
    /// progress.
    /// </summary>
    public void SetLanguage()
    {
        transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(178);

        _selectedDungeonType = GameInformationStorage.GetSharedInstance().GetSelectedDungeonType();

        string savedLevel = string.Empty;
        if (_selectedDungeonType == DungeonType.Easy)
        {
            savedLevel = DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy) as string;
        }
        else if (_selectedDungeonType == DungeonType.Normal)
        {
            savedLevel = DefineManager.Instance().GetDefine(DefineType.Dungeon_Normal) as string;
        }
        else if (_selectedDungeonType == DungeonType.Hard)
        {
            savedLevel = DefineManager.Instance().GetDefine(DefineType.Dungeon_Hard) as string;
        }

        int clearLevel = int.Parse(savedLevel) - 1;
        clearLevel = Mathf.Max(0, clearLevel);

        _clearDugeonStage = clearLevel / STAGE_SLOT;
        _clearDugeonIndex = clearLevel % STAGE_SLOT;

        _currentDungeonStage = clearLevel / STAGE_SLOT;
        _selectedDungeonStage = clearLevel / STAGE_SLOT;

        _dungeonStageList.Clear();
        for (int i = 0; i < STAGE_MAX; ++i)
        {
            if (clearLevel < 0)
            {
                _dungeonStageList.Add(-1);
            }
            else if (clearLevel < STAGE_SLOT)
            {
                _dungeonStageList.Add(clearLevel);
                _selectedDungeon = clearLevel;
            }
            else
            {
                _dungeonStageList.Add(STAGE_SLOT - 1);
            }

            clearLevel -= STAGE_SLOT;
        }

        SetDungeonStageLabel();
    }

    private void SetDungeon()
    {
        StringBuilder sb = new StringBuilder();

        // A locked act shows the lock and a per-act caption sprite, e.g. act index 2 uses
        // "Txt_LockAct03".
        if (_dungeonStageList[_currentDungeonStage] > -1)
        {
            _lockStageSprite.gameObject.SetActive(false);
            _lockActSprite.gameObject.SetActive(false);
        }
        else
        {
            _lockStageSprite.gameObject.SetActive(true);

            sb.Remove(0, sb.Length);
            sb.Append("Txt_LockAct0");
            sb.Append((_currentDungeonStage + 1).ToString());

            _lockActSprite.spriteName = sb.ToString();
            _lockActSprite.MakePixelPerfect();

            _lockActSprite.gameObject.SetActive(true);
        }

        for (int i = 0; i < STAGE_SLOT; ++i)
        {

            // Slots up to the act's highest open slot are enabled with the difficulty's clear
            // sprite, "Btn_StageClear" plus the DungeonType value, and the rest are locked. For a
            // locked act the entry is -1, so every slot is locked.
            if (_dungeonStageList[_currentDungeonStage] >= i)
            {
                sb.Remove(0, sb.Length);
                sb.Append("Btn_StageClear");
                sb.Append((int)_selectedDungeonType);

                _dungeonSelectButtonList[i].isEnabled = true;
                _dungeonSelectButtonList[i].normalSprite = sb.ToString();
            }
            else
            { 
                _dungeonSelectButtonList[i].isEnabled = false;
                _dungeonSelectButtonList[i].normalSprite = "Btn_StageLock";
            }

            // MakePixelPerfect resizes the background to match the sprite just set.
            _dungeonSelectButtonList[i].transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
        }

        // Only the page holding the saved progress marks that slot red.
        if (_currentDungeonStage == _clearDugeonStage)
        {
            _dungeonSelectButtonList[_clearDugeonIndex].normalSprite = "Btn_StageRed";                // 현재 던전 색
            _dungeonSelectButtonList[_clearDugeonIndex].transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
        }

        for (int i = 0; i < STAGE_SLOT - 1; ++i)
        {
            if (i == 2 || i == 5)                   // 세로
            {
                sb.Remove(0, sb.Length);
                sb.Append("Ui_LineSero");
                sb.Append((int)_selectedDungeonType);

                _dungeonClearLineSpriteList[i].spriteName = sb.ToString();
            }
            else                                  // 가로
            {
                sb.Remove(0, sb.Length);
                sb.Append("Ui_LineGaro");
                sb.Append((int)_selectedDungeonType);

                _dungeonClearLineSpriteList[i].spriteName = sb.ToString();
            }

            if (_dungeonStageList[_currentDungeonStage] > i)
            {
                _dungeonClearLineSpriteList[i].gameObject.SetActive(true);
            }
            else
            {
                _dungeonClearLineSpriteList[i].gameObject.SetActive(false);
            }

        }

        // The effect follows the picked slot only while its act is on screen. It takes the
        // button's world x and y and fixes z at -0.1.
        if (_selectedDungeonStage == _currentDungeonStage)
        {
            _selectedDungeonEffect.SetActive(true);
            _selectedDungeonEffect.transform.position = new Vector3(_dungeonSelectButtonList[_selectedDungeon].transform.position.x, _dungeonSelectButtonList[_selectedDungeon].transform.position.y, -0.1f);
        }
        else
        {
            _selectedDungeonEffect.SetActive(false);
        }
        

        SetDungeonStageLabel();
    }

    private void SetDungeonStageLabel()
    {
        StringBuilder sb = new StringBuilder();

        sb.Remove(0, sb.Length);
        // The page label puts an NGUI colour tag before "n / 5", e.g. "3 / 5" on act index 2.
        sb.Append("[f0ebdc]");
        sb.Append((_currentDungeonStage + 1).ToString());
        sb.Append(" / 5");
        _pageLabel.text = sb.ToString();

        // Names wrap around: act 1's back label names act 5, and act 5's next label names act 1.
        // An unlocked act shows its localized name and a locked one shows plain "Act n".
        switch (_currentDungeonStage)
        {
            case (int)DungeonStage.HELL_LIMBO:      // 환락의 지옥 - b4
                _backStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_SWORDTREE] > -1) ? ScriptManager.Instance.GetLabel(131) : "Act 5";         
                _currentStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_LIMBO] > -1) ? ScriptManager.Instance.GetLabel(127) : "Act 1";
                _nextStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_FURY] > -1) ? ScriptManager.Instance.GetLabel(128) : "Act 2";
                break;

            case (int)DungeonStage.HELL_FURY:       // 박탈의 지옥 - B5
                _backStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_LIMBO] > -1) ? ScriptManager.Instance.GetLabel(127) : "Act 1";
                _currentStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_FURY] > -1) ? ScriptManager.Instance.GetLabel(128) : "Act 2";
                _nextStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_ICE] > -1) ? ScriptManager.Instance.GetLabel(129) : "Act 3";
                break;

            case (int)DungeonStage.HELL_ICE:        // 얼음의 성 - B6
                _backStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_FURY] > -1) ? ScriptManager.Instance.GetLabel(128) : "Act 2";
                _currentStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_ICE] > -1) ? ScriptManager.Instance.GetLabel(129) : "Act 3";
                _nextStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_HERESY] > -1) ? ScriptManager.Instance.GetLabel(130) : "Act 4";
                break;

            case (int)DungeonStage.HELL_HERESY:     // 이단 - B7
                _backStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_ICE] > -1) ? ScriptManager.Instance.GetLabel(129) : "Act 3";
                _currentStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_HERESY] > -1) ? ScriptManager.Instance.GetLabel(130) : "Act 4";
                _nextStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_SWORDTREE] > -1) ? ScriptManager.Instance.GetLabel(131) : "Act 5";
                break;

            case (int)DungeonStage.HELL_SWORDTREE:  // 붉은 검의 숲 - B8
                _backStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_HERESY] > -1) ? ScriptManager.Instance.GetLabel(130) : "Act 4";
                _currentStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_SWORDTREE] > -1) ? ScriptManager.Instance.GetLabel(131) : "Act 5";
                _nextStageLabel.text = (_dungeonStageList[(int)DungeonStage.HELL_LIMBO] > -1) ? ScriptManager.Instance.GetLabel(127) : "Act 1";
                break;
        }
    }

    private void ProcessBackButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("TurnOver_Page");

        _currentDungeonStage--;

        // Going back from the first act resets to that act and hands control to the dungeon type
        // menu instead of repainting.
        if (_currentDungeonStage < 0)
        {
            _currentDungeonStage = 0;
            _menuSceneManager.OpenDungeonType();
            return;
        }

        _nextButton.gameObject.SetActive(true);
        SetDungeon();
    }

    private void ProcessNextButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("TurnOver_Page");

        _currentDungeonStage++;

        // Reaching or passing the last act clamps there and hides the next button.
        if (_currentDungeonStage >= STAGE_MAX - 1)
        {
            _currentDungeonStage = STAGE_MAX - 1;
            _nextButton.gameObject.SetActive(false);
        }

        _backButton.gameObject.SetActive(true);
        SetDungeon();
    }

    private void ProcessSelectDungeon(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        _selectedDungeonStage = _currentDungeonStage;
        // Button names are "StageButton" plus a digit. Cutting off that 11-character prefix turns
        // "StageButton3" into slot 3.
        _selectedDungeon = int.Parse(sender.name.Substring(11));

        _selectedDungeonEffect.SetActive(true);
        _selectedDungeonEffect.transform.position = new Vector3(_dungeonSelectButtonList[_selectedDungeon].transform.position.x, _dungeonSelectButtonList[_selectedDungeon].transform.position.y, -0.1f);

        // Overwrites the default pick that Open stored from the saved progress.
        GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage(_selectedDungeonStage);
        GameInformationStorage.GetSharedInstance().SetSelectedDungeonIndex(_selectedDungeon);
    }

	private void Update()
    {
	
	}

    /// <summary>
    /// Hides the panel only. Open rebuilds all state from saved progress the next time it runs.
    /// </summary>
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}

/*
 * Runs a menu panel where the player picks one of three game modes (time attack, dungeon, wave)
 * from a scroll view that centers one button at a time. Awake caches child widgets by hierarchy
 * path and hooks each button's click to a handler. Each handler stores the chosen type in
 * GameInformationStorage and starts CloseEffect, which asks MenuSceneManager to open that mode's
 * screen. Open plays an entry animation and highlights the stored mode. While the view is dragged,
 * Update greys out every button, then highlights the centered one after release. Index 0, 1 and 2
 * mean time attack, dungeon and wave in both arrays.
 */
using UnityEngine;
using System.Collections;

public class GameModePanelManager : MonoBehaviour 
{
    private GameInformationStorage 	                _GIS;
    private MenuSceneManager                        _MSM;

    /// <summary>
    /// One indicator per mode, in the same order as _gameModeButton; OnNavigation shows only the
    /// one at the selected index.
    /// </summary>
    private GameObject[]                            _navigationObject = new GameObject[3];
    private UIButton[]                              _gameModeButton = new UIButton[3];
    private UIScrollView                            _scrollView = null;
    private TweenColor                              _backGroundEffectTween = null;
    private UILabel                                 _scriptLabel = null;

    /// <summary>
    /// Remembers whether the previous Update saw a drag, so the grey-out and the re-selection each
    /// run once per drag, not every frame.
    /// </summary>
    private bool                                    _isDrag = false;

    /// <summary>
    /// Open resets this to false; when it is true, choosing time attack also sets the EventDungeon
    /// define to "true".
    /// </summary>
    private bool                                    _isEvent = false;

    void Awake()
    {
        NL.Log("GameModePanelManager Awake");
        _GIS = GameInformationStorage.GetSharedInstance();

        // This lookup depends on the panel sitting exactly three levels below the object that
        // holds MenuSceneManager.
        _MSM = transform.parent.parent.parent.GetComponent<MenuSceneManager>();

        _backGroundEffectTween = transform.FindChild("GameModes/Sprite (BackGroundEffect)").GetComponent<TweenColor>();

        _scrollView = transform.FindChild("GameModes").GetComponent<UIScrollView>();

        // Builds "Sprite (BackGround)/Navi/Sprite (Navi0N)/Sprite" for N = 1 to 3; for i = 0 the
        // path ends in "Navi01)/Sprite". The builder is cleared each pass so paths do not run
        // together.
        System.Text.StringBuilder _sb = new System.Text.StringBuilder();
        for( int i = 0; i < _navigationObject.Length; i++ )
        {
            _sb.Remove(0, _sb.Length);
            _sb.Append("Sprite (BackGround)/Navi/Sprite (Navi0");
            _sb.Append((i + 1).ToString());
            _sb.Append(")/Sprite");
            _navigationObject[i] = transform.FindChild(_sb.ToString()).gameObject;
        }

        _gameModeButton[0] = transform.FindChild("GameModes/Button (TimeAttack)").GetComponent<UIButton>();
        _gameModeButton[1] = transform.FindChild("GameModes/Button (Dungeon)").GetComponent<UIButton>();
        _gameModeButton[2] = transform.FindChild("GameModes/Button (WaveGame)").GetComponent<UIButton>();

        _scriptLabel = transform.FindChild("Label (Explain)").GetComponent<UILabel>();

        // Awake runs once per component, so reopening the panel does not add these handlers a
        // second time.
        UIEventListener.Get(_gameModeButton[0].gameObject).onClick += ProcessOpenTimeAttackButton;
        UIEventListener.Get(_gameModeButton[1].gameObject).onClick += ProcessOpenDunGeonButton;
        UIEventListener.Get(_gameModeButton[2].gameObject).onClick += ProcessOpenWaveGameButton;
    }

    /// <summary>
    /// Clears the event flag and define so a selection from an earlier visit does not carry over.
    /// The object is activated before StartCoroutine because Unity cannot start a coroutine on an
    /// inactive object.
    /// </summary>
    public void Open()
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        _isEvent = false;

        DefineManager.Instance().SetDefine(DefineType.EventDungeon, "false");

        gameObject.SetActive(true);
        StartCoroutine(OpenEffect());
    }

    /// <summary>
    /// Sizes sprites relative to the screen, sets labels and covers the panel with the tween. After
    /// 0.9 s it shows all buttons disabled, and OnNavigation re-enables only the stored mode's
    /// button. If the stored type is none of the three, no button is enabled or centered. The tween
    /// then reverses, and after another 0.9 s the effect sprite is hidden.
    /// </summary>
    private IEnumerator OpenEffect()
    {
        SetSpriteRatio(transform.FindChild("Sprite (BackGround)/Sprite").GetComponent<UISprite>(), 0.7f, 0.18f);
        SetSpriteRatio(transform.FindChild("Sprite (BackGround)/Sprite/Sprite").GetComponent<UISprite>(), 0.35f, 0.8f);

        SetSpriteRatio(_gameModeButton[0].transform.FindChild("Background").GetComponent<UISprite>(), 0.38f, 0.355f);
        SetSpriteRatio(_gameModeButton[1].transform.FindChild("Background").GetComponent<UISprite>(), 0.38f, 0.355f);
        SetSpriteRatio(_gameModeButton[2].transform.FindChild("Background").GetComponent<UISprite>(), 0.38f, 0.355f);

        LandscapeUIUtility.Set_IMAX_UIAlignment(transform.FindChild("Sprite (BackGround)/Sprite").gameObject, LandscapeUIUtility.AlignmentType.Alignment_Top);
        LandscapeUIUtility.Set_IMAX_UIAlignment(_navigationObject[0].transform.parent.parent.gameObject, LandscapeUIUtility.AlignmentType.Alignment_Bottom);

        _backGroundEffectTween.PlayForward();

        _gameModeButton[1].transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(217);
        _gameModeButton[2].transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(218);

        _gameModeButton[0].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_TimeAttackMode";
        _gameModeButton[0].transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(219);

        yield return new WaitForSeconds(0.9f);

        for (int i = 0; i < _gameModeButton.Length; i++)
        {
            _gameModeButton[i].gameObject.SetActive(true);
            _gameModeButton[i].isEnabled = false;
        }

        if (_GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
        {
            OnNavigation(0);
        }
        else if (_GIS.GetGameType() == Constants.GAME_TYPE.STAGEGAME)
        {
            OnNavigation(1);
        }
        else if (_GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME)
        {
            OnNavigation(2);
        }

        transform.FindChild("Sprite (BackGround)").gameObject.SetActive(true);

        _backGroundEffectTween.PlayReverse();
        _scriptLabel.gameObject.SetActive(true);
        _scriptLabel.enabled = true;

        _MSM.OnlyCenterAnchor();

        yield return new WaitForSeconds(0.9f);

        _backGroundEffectTween.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mirrors OpenEffect: covers the panel for 0.9 s, hides the label and buttons, opens the
    /// screen for the stored type, restores all anchors and deactivates this panel.
    /// </summary>
    private IEnumerator CloseEffect()
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        _backGroundEffectTween.gameObject.SetActive(true);
        _backGroundEffectTween.PlayForward();

        yield return new WaitForSeconds(0.9f);

        _scriptLabel.enabled = false;
        _scriptLabel.gameObject.SetActive(false);

        for (int i = 0; i < _gameModeButton.Length; i++)
        {
            _gameModeButton[i].gameObject.SetActive(false);
        }

        // The click handlers set the game type before starting this coroutine, so this branch
        // matches the button just pressed.
        if (_GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
        {
            _MSM.OpenTimeAttackSelecte();
            OnNavigation(0);
        }
        else if (_GIS.GetGameType() == Constants.GAME_TYPE.STAGEGAME)
        {
            _MSM.OpenDungeonType();
            OnNavigation(1);
        }
        else if (_GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME)
        {
            _MSM.OpenGameWaveSelecte();
            OnNavigation(2);
        }

        _backGroundEffectTween.PlayReverse();

        _MSM.OpenAllAnchor();

        gameObject.SetActive(false);

        yield return new WaitForSeconds(0.9f);
    }

    // 던전...
    public void ProcessOpenDunGeonButton(object obj)
    {
        NL.Log("GameModePanelManager ProcessOpenDunGeonButton");

        AudioManager.GetSharedInstance().PlaySoundWithName("Rank");

        _GIS.SetGameType(Constants.GAME_TYPE.STAGEGAME);

        StartCoroutine(CloseEffect());
    }

    // 타임어택
    public void ProcessOpenTimeAttackButton(object obj)
    {
        NL.Log("GameModePanelManager ProcessOpenTimeAttackButton");

        AudioManager.GetSharedInstance().PlaySoundWithName("Rank");

        _GIS.SetGameType(Constants.GAME_TYPE.TIMEATTACK);

        // Only the time attack path reads _isEvent; the other two handlers leave the define as
        // Open set it.
        if (_isEvent == true)
        {
            DefineManager.Instance().SetDefine(DefineType.EventDungeon, "true");
        }

        StartCoroutine(CloseEffect());
    }

    // 웨이브 게임
    public void ProcessOpenWaveGameButton(object obj)
    {
        NL.Log("GameModePanelManager ProcessOpenWaveGameButton");

        AudioManager.GetSharedInstance().PlaySoundWithName("Rank");

        _GIS.SetGameType(Constants.GAME_TYPE.WAVEGAME);

        StartCoroutine(CloseEffect());
    }

    // NavigationBar...
    void Update()
    {
        // Polled every frame, because the drag state is read here rather than received as an
        // event.
        if (_scrollView.isDragging == true)
        {
            if (_isDrag == false)
            {
                _isDrag = true;

                for (int i = 0; i < _gameModeButton.Length; i++)
                {
                    // Disables all three buttons during a drag; only OnNavigation enables one
                    // again.
                    _gameModeButton[i].defaultColor = Color.gray;
                    _gameModeButton[i].isEnabled = false;
                    _gameModeButton[i].transform.FindChild("Label").GetComponent<UILabel>().color = new Color(1.0f, 0.8f, 0.0f, 0.5f);
                }

                _scriptLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (_isDrag == true)
            {
                _isDrag = false;

                // The button is found by substring of the centered object's name, so names must
                // contain "TimeAttack", "Dungeon" or "WaveGame". Otherwise no coroutine starts and
                // every button stays disabled.
                GameObject centeredObject = _scrollView.GetComponent<UICenterOnChild>().centeredObject;

                // Cancels a selection still waiting from an earlier release, so quick successive
                // drags highlight only the last one. Stopping by name only affects coroutines
                // started by name, which is why the calls below pass a string.
                StopCoroutine("NavigationCall");

                if (centeredObject.name.Contains("TimeAttack") == true)
                {
                    StartCoroutine("NavigationCall", 0);
                }
                else if (centeredObject.name.Contains("Dungeon") == true)
                {
                    StartCoroutine("NavigationCall", 1);
                }
                else if (centeredObject.name.Contains("WaveGame") == true)
                {
                    StartCoroutine("NavigationCall", 2);
                }
            }
        }
    }

    // Navigation Button 숨김/활성화
    private void OnNavigation(int index)
    {
        // Hides every indicator, then shows and enables only the one at index. Other buttons are
        // not disabled here; callers disable them first. The index must be 0 to 2, and any value
        // other than 0 or 1 gets the wave description.
        for (int i = 0; i < _navigationObject.Length; i++)
        {
            _navigationObject[i].SetActive(false);
        }

        _navigationObject[index].SetActive(true);

        _gameModeButton[index].isEnabled = true;
        _gameModeButton[index].defaultColor = Color.white;
        _gameModeButton[index].transform.FindChild("Label").GetComponent<UILabel>().color = new Color(1.0f, 0.8f, 0.0f, 1.0f);
        // Re-centering the scroll view here keeps the highlighted button in the middle even when
        // the selection comes from OpenEffect or CloseEffect rather than a drag.
        transform.FindChild("GameModes").GetComponent<UICenterOnChild>().CenterOn(_gameModeButton[index].transform);

        _scriptLabel.gameObject.SetActive(true);

        if (index == 0)
        {
            _scriptLabel.text = ScriptManager.Instance.GetLabel(224);
        }
        else if (index == 1)
        {
            _scriptLabel.text = ScriptManager.Instance.GetLabel(222);
        }
        else
        {
            _scriptLabel.text = ScriptManager.Instance.GetLabel(223);
        }
    }

    /// <summary>
    /// Waits 0.5 s after a drag ends before selecting; Update may stop it by name before it
    /// finishes.
    /// </summary>
    private IEnumerator NavigationCall(int index)
    {
        yield return new WaitForSeconds(0.5f);

        OnNavigation(index);
    }

    /// <summary>
    /// Height scales the manual height and width scales the stored original screen width, both
    /// truncated by the int cast. With a manual height of 720 and ratioHeight 0.18, height = 129.6
    /// and the sprite gets 129.
    /// </summary>
    private void SetSpriteRatio(UISprite sprite, float ratioWidth, float ratioHeight)
    {
        float height = LandscapeUIUtility.GetManualHeight() * ratioHeight;
        float width = LandscapeUIUtility._originScreenWidth * ratioWidth;

        sprite.width = (int)width;
        sprite.height = (int)height;
    }
}

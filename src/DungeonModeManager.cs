/*
 * Holds a private mode starting at Wave and finds the Close and Start buttons in Awake. Nothing
 * here reads the mode or hooks the buttons, and Start and Update are empty.
 */
using UnityEngine;

public class DungeonModeManager : MonoBehaviour 
{
    private ModeType _currentMode = DungeonModeManager.ModeType.Wave;

    private UIButton _closeButton;
    private UIButton _startButton;

	private void Awake()
    {
        _closeButton = transform.FindChild("Button (Close)").GetComponent<UIButton>();
        _startButton = transform.FindChild("Button (Start)").GetComponent<UIButton>();
    }

	private void Start()
    {
	
	}

	private void Update()
    {
	
	}

    private enum ModeType
    {
        Wave        = 0,
        TimeAttack  = 1,
        Stage       = 2,
    }
}

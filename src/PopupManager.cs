using UnityEngine;

/// <summary>
/// The confirm and warning popup of the menu, game and clear scenes. The message is the label of
/// the popup type, with "AA" replaced by the first string and "BB" by the second; confirm hides the
/// popup and calls the handler with the target, cancel does the same with the second pair.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public enum PopupType
	{
		BuyItemForGold,
		BuyItemForRedSoul,
		BuySkillForBlackSoul,
		EnchantSkillForBlackSoul,
		BuySkin,
		BuyDungeon,
		BuyRedSoul,
		EnoughGold,
		EnoughBlackSoul,
		EnoughRedSoul,
		EnoughResurrection,
		FailedToConnect,
		FailPayment,
		SuccessBuyResSoul,
		Quit,
	}

	public enum PopupScene
	{
		MenuScene,
		GameScene,
		RewardScene,
	}

	public delegate void EventHandler(object obj);

	/// <summary>
	/// The message label of each popup type, in the order of PopupType.
	/// </summary>
	private static readonly int[] _messageLabel = { 190, 191, 192, 193, 194, 195, 196, 197, 198, 199, 200, 238, 201, 202, 214 };

	private UILabel _message;
	private UIButton _confirmButton;
	private UIButton _cancelButton;

	private EventHandler _eventHandler;
	private EventHandler _eventHandler2;
	private GameObject _targetGameObject;
	private GameObject _targetGameObject2;

	private bool _isInit = false;

	void Awake()
	{
		Setup();
	}

	/// <summary>
	/// The scene's manager calls it when it takes the popup in; the clear scene adds the popup to an
	/// inactive object, so the set-up is made here too.
	/// </summary>
	public void Init(PopupScene scene)
	{
		NL.Log("PopupManager Init " + scene);
		Setup();
	}

	/// <summary>
	/// Finds the message and buttons, once, and hides the popup.
	/// </summary>
	private void Setup()
	{
		if (_isInit)
			return;
		_isInit = true;

		_message = transform.FindChild("Label (Message)").GetComponent<UILabel>();
		_confirmButton = transform.FindChild("Button (yes)").GetComponent<UIButton>();
		_cancelButton = transform.FindChild("Button (no)").GetComponent<UIButton>();

		UIEventListener.Get(_confirmButton.gameObject).onClick += ProcessConfirmButton;
		UIEventListener.Get(_cancelButton.gameObject).onClick += ProcessCancelButton;

		gameObject.SetActive(false);
	}

	public void SetPopupType(PopupType type, EventHandler hdr = null, string textA = "", string textB = "", GameObject target = null, EventHandler hdr2 = null, GameObject target2 = null)
	{
		NL.Log("PopupManager SetPopupType " + type);

		_eventHandler = hdr;
		_eventHandler2 = hdr2;
		_targetGameObject = target;
		_targetGameObject2 = target2;

		_message.text = ScriptManager.Instance.GetLabel(_messageLabel[(int)type]).Replace("AA", textA ?? string.Empty).Replace("BB", textB ?? string.Empty);

		// Notices have only a confirm button; questions have confirm and cancel.
		if (type == PopupType.FailedToConnect || type == PopupType.FailPayment || type == PopupType.SuccessBuyResSoul)
		{
			_confirmButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(240);
			_confirmButton.transform.localPosition = new Vector3(0, -80, 0);
			_cancelButton.gameObject.SetActive(false);
		}
		else
		{
			_confirmButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(104);
			_cancelButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(105);
			_confirmButton.transform.localPosition = new Vector3(-90, -80, 0);
			_cancelButton.transform.localPosition = new Vector3(90, -80, 0);
			_cancelButton.gameObject.SetActive(true);
		}
		_confirmButton.gameObject.SetActive(true);

		transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	private void ProcessConfirmButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("Button_Confirm");
		// Hidden before the handler runs, so the handler may open the popup again.
		gameObject.SetActive(false);
		if (_eventHandler != null)
		{
			_eventHandler(_targetGameObject);
		}
	}

	private void ProcessCancelButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("Button_Cancel");
		gameObject.SetActive(false);
		if (_eventHandler2 != null)
		{
			_eventHandler2(_targetGameObject2);
		}
	}
}

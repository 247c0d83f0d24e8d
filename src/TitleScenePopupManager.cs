/*
 * Shows a title-scene error message with one or two buttons, and hides itself when either button
 * is pressed. Awake wires the buttons and starts the popup hidden. SetPopupMessage picks the text
 * by type, lays out the buttons through PopupSize and shows the popup. Confirm invokes
 * _eventHandler with _targetGameObject, and cancel invokes _eventHandler2 with _targetGameObject2,
 * each only if it has a subscriber.
 */
using UnityEngine;

public class TitleScenePopupManager : MonoBehaviour {
	
	
	private UILabel _message;
	
	private UIButton _confirmButton;
	private UIButton _cancelButton;
	
	private TitlePopupType _popupType;
	
	
	
	
	public delegate void EventHandler(object obj);
	public event EventHandler _eventHandler;
	public event EventHandler _eventHandler2;
	
	private GameObject _targetGameObject;
	private GameObject _targetGameObject2;


	public enum TitlePopupType
	{
		Failed_Connect,
		Failed_Registration,
	}
	
	void Awake(){
		_message = transform.FindChild("UILabel (Message)").GetComponent<UILabel>();
		
		_confirmButton = transform.FindChild("Button (yes)").GetComponent<UIButton>();
		_cancelButton = transform.FindChild("Button (no)").GetComponent<UIButton>();
		
		UIEventListener.Get(_confirmButton.gameObject).onClick += ProcessConfirmButton;
		UIEventListener.Get(_cancelButton.gameObject).onClick += ProcessCancelButton;
		this.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Both types use the same confirm text and the single-button layout. A type without a case
	/// still shows the popup, with the previous text.
	/// </summary>
	public void SetPopupMessage(TitlePopupType type, EventHandler hdr = null, GameObject target = null, EventHandler hdr2 = null, GameObject target2 = null)
	{
		_popupType = type;
		switch(_popupType)
		{
		case TitlePopupType.Failed_Connect:
			_message.text = ScriptManager.Instance.GetLabel (238); ;
			_confirmButton.transform.FindChild ("Label").GetComponent<UILabel> ().text = ScriptManager.Instance.GetLabel (240);
			PopupSize(1);
			break;
		case TitlePopupType.Failed_Registration:
			_message.text = ScriptManager.Instance.GetLabel (239); ;
			_confirmButton.transform.FindChild ("Label").GetComponent<UILabel> ().text = ScriptManager.Instance.GetLabel (240);
			PopupSize(1);
			break;
		}
		
		this.gameObject.SetActive(true);
	}
	
	
	/// <summary>
	/// A value of 1 centres the confirm button and hides cancel, while 2 places confirm at x -90
	/// and cancel at x 90. Any other value leaves the layout as it was.
	/// </summary>
	public void PopupSize(int positionIndex)
	{
		if(positionIndex == 1) {
			_confirmButton.transform.localPosition = new Vector3(0, -80, 0);
			_confirmButton.gameObject.SetActive(true);
			_cancelButton.gameObject.SetActive(false);
			
		}
		else if(positionIndex == 2) {
			_confirmButton.transform.localPosition = new Vector3(-90, -80, 0);
			_cancelButton.transform.localPosition = new Vector3(90, -80, 0);
			_confirmButton.gameObject.SetActive(true);
			_cancelButton.gameObject.SetActive(true);
		}
	}
	
	private void ProcessConfirmButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName ("Button_Confirm");
		// The popup is hidden before the callback, so a handler that opens the popup again leaves
		// it showing.
		this.gameObject.SetActive(false);
		if(_eventHandler != null){
			_eventHandler(_targetGameObject);
		}
	}

	private void ProcessCancelButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName ("Button_Cancel");
		this.gameObject.SetActive(false);
		if(_eventHandler2 != null){
			_eventHandler2(_targetGameObject2);
		}
	}	
}

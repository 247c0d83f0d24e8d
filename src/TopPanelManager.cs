/*
 * Shows gold, black soul and red soul amounts and animates them toward new values. Start fills the
 * labels from GameInformationStorage, XOR-ing each stored value with Constants.davinci.
 * RefreshGoodsLabel later runs CounterCoroutine, which reads the shown numbers back from the
 * labels and counts each changed one to its new value in turn through CounterGoods. The add
 * buttons only play a sound and forward to MenuSceneManager.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class TopPanelManager : MonoBehaviour {

	MenuSceneManager _menuSceneManager;

	public UILabel _goldLabel;
	public UILabel _blackSoulLabel;
	public UILabel _RedSoulLabel;

	private UIButton _addGoldButton;
	private UIButton _addBlackSoulButton;
	private UIButton _addRedSoulButton;



	void Awake()
	{
		// Awake overwrites whatever the public label fields held from the inspector.
		_goldLabel = transform.FindChild ("Gold/Label (Gold)").GetComponent<UILabel> ();
		_blackSoulLabel = transform.FindChild ("Blacksoul/Label (BlackSoul)").GetComponent<UILabel> ();
		_RedSoulLabel = transform.FindChild ("Redsoul/Label (RedSoul)").GetComponent<UILabel> ();

		_addGoldButton = transform.FindChild ("Gold/Button (Gold)").GetComponent<UIButton> ();
		_addBlackSoulButton = transform.FindChild ("Blacksoul/Button (BlackSoul)").GetComponent<UIButton> ();
		_addRedSoulButton = transform.FindChild ("Redsoul/Button (RedSoul)").GetComponent<UIButton> ();

		UIEventListener.Get(_addGoldButton.gameObject).onClick += ProcessAddGoldButton;
		UIEventListener.Get(_addBlackSoulButton.gameObject).onClick += ProcessAddBlackSoulButton;
		UIEventListener.Get(_addRedSoulButton.gameObject).onClick += ProcessAddRedSoulButton;
    }

    void Start()
	{
		// Looked up in Start rather than Awake. The add buttons need it, so they rely on Start
		// having run.
		_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();

		_goldLabel.text = (GameInformationStorage.GetSharedInstance().GetGold() ^ Constants.davinci).ToString ("n0");
		_blackSoulLabel.text = (GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci).ToString ("n0");
		_RedSoulLabel.text = (GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci).ToString ("n0");
	}

	public void RefreshGoodsLabel()
	{
		// An earlier count still running is stopped, so only this one writes the labels.
		StopAllCoroutines ();
		StartCoroutine ("CounterCoroutine");
	}

	IEnumerator CounterCoroutine()
	{
		// The starting amounts are parsed back from the label text, with the group separators of
		// the culture whose "n0" format wrote them.
		int gold = int.Parse (_goldLabel.text, NumberStyles.AllowThousands);
		int blacksoul = int.Parse (_blackSoulLabel.text, NumberStyles.AllowThousands);
		int redsoul = int.Parse (_RedSoulLabel.text, NumberStyles.AllowThousands);

		// These are XOR-ed the same way as in Start, so label values and stored values compare
		// directly.
		int updateGold = (GameInformationStorage.GetSharedInstance().GetGold() ^ Constants.davinci);
		int updateBlacksoul = (GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci);
		int updateRedsoul = (GameInformationStorage.GetSharedInstance().GetRedSoul() ^ Constants.davinci);

		// The currencies count one after another, each waiting for the previous CounterGoods,
		// which ends with a 0.5 s pause, and an unchanged currency is skipped. Because the start
		// comes from the label, a count cut off by a new refresh resumes from the number on
		// screen.
		if(gold != updateGold)
		{
			yield return StartCoroutine(CounterGoods(_goldLabel, gold, updateGold));
		}

		if(blacksoul != updateBlacksoul)
		{
			yield return StartCoroutine(CounterGoods(_blackSoulLabel, blacksoul, updateBlacksoul));
		}

		if(redsoul != updateRedsoul)
		{
			yield return StartCoroutine(CounterGoods(_RedSoulLabel, redsoul, updateRedsoul));
		}
	}

	IEnumerator CounterGoods(UILabel label, int start, int arrive)
	{
		if(start < arrive)
		{
			int count = start;
			// The step is a hundredth of the gap, with a minimum of 1. A gap of 250 gives 2 per
			// frame over 125 frames, and a gap of 150 gives 1 per frame over 150 frames.
			int deltaScorePerFrame = (arrive - start) / 100 == 0 ? 1 : (arrive - start) / 100;
			while(count < arrive) 
			{
				AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
				count += deltaScorePerFrame;
				label.text = count.ToString("n0");
				
				yield return null;
			}
			AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
			// The last step can go past the target: counting from 1,000 to 1,255 in steps of 2
			// reaches 1,256, so the exact value is written after the loop.
			label.text = arrive.ToString("n0");
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			int count = start;
			// Falling amounts use the same stepping downward. Equal amounts never reach here,
			// because CounterCoroutine skips them.
			int deltaScorePerFrame = (start - arrive) / 100 == 0 ? 1 : (start - arrive) / 100;
			while(arrive < count) 
			{
				AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
				count -= deltaScorePerFrame;
				label.text = count.ToString("n0");
				
				yield return null;
			}
			AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
			label.text = arrive.ToString("n0");
			yield return new WaitForSeconds(0.5f);
		}
	}

	private void ProcessAddGoldButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName ("button");
		_menuSceneManager.AddGoldButton ();
	}

	private void ProcessAddBlackSoulButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName ("button");
		_menuSceneManager.AddBlackSoulButton ();
	}

	private void ProcessAddRedSoulButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName ("button");
		_menuSceneManager.AddRedSoulButton ();
	}
}

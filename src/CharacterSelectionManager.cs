/*
 * Exposes the most recently started selection screen through a static accessor, and plays the
 * button sound when the done button is clicked.
 */
using UnityEngine;

public class CharacterSelectionManager : MonoBehaviour {

    private static CharacterSelectionManager sharedInstance = null;

    public static CharacterSelectionManager GetSharedInstance()
    {
        return sharedInstance;
    }
	// Use this for initialization
    private void Start()
    {
        // GetSharedInstance returns null until this runs.
        sharedInstance = this;
        // buttonDone must be assigned before Start runs.
        UIEventListener.Get(buttonDone.gameObject).onClick += this.ProcessButtonDone;
    }
	
	// Update is called once per frame
    private void Update()
    {
	}

    public
        UIImageButton buttonDone;

    private void ProcessButtonDone(GameObject sender)
    {
        // Without an audio manager the click stays silent.
        if (null != AudioManager.GetSharedInstance())
        {
            AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
        }
    }
}

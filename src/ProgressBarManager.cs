using UnityEngine;

public class ProgressBarManager : MonoBehaviour 
{
	#region Field plus set/get
	
	public GameObject _progressObject;
	
	#endregion
	
	#region Life Cycle
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Turns 150 degrees per second about z and stops while Time.timeScale is 0.
		_progressObject.transform.Rotate(Vector3.forward * Time.deltaTime * 150);
	}
	#endregion
}

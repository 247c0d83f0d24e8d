using UnityEngine;

/// <summary>
/// The game camera: it scrolls along the stage with the hero, keeping its own height and distance.
/// </summary>
public class CameraManager : MonoBehaviour
{
	private static CameraManager sharedInstance = null;
	public static CameraManager GetSharedInstance()
	{
		return sharedInstance;
	}

	void Awake()
	{
		sharedInstance = this;
	}

	void OnDestroy()
	{
		if(this == sharedInstance)
		{
			sharedInstance = null;
		}
	}

	/// <summary>
	/// Only x follows the hero; the stage scrolls sideways.
	/// </summary>
	public void UpdateCameraPositionWithPlayerPosition(Vector3 playerPosition)
	{
		transform.position = new Vector3(playerPosition.x, transform.position.y, transform.position.z);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manager for the fireball spells
/// </summary>
public class FireballManager : MonoBehaviour 
{
	public List<GameObject> listFireballs;

	public FireballManager()
	{

	}


	private static FireballManager sharedInstance = null;
	public static FireballManager GetSharedInstance()
	{
		return sharedInstance;
	}


	// Use this for initialization
	void Start () 
	{
		// Set in Start, so GetSharedInstance returns null to callers before this object's first
		// frame.
		sharedInstance = this;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}


	
	/// <summary>
	/// Shoot a fireball of "type" 
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="shooter">Shooter.</param>
	/// <param name="targetPosition">Target position.</param>
	/// <param name="damage">Damage.</param>
	/// <param name="attackRadius">Attack radius.</param>
	/// <param name="speed">Speed.</param>
	public void ShootFireball( int type, Transform shooter, Vector3 targetPosition, int damage, float attackRadius, float speed ) 
	{
		// Setting set the target on the same y as the fireball and original position
		Vector3 fPosition = new Vector3 (shooter.position.x, 0.8f, shooter.position.z);
		Vector3 fTarget = new Vector3 (targetPosition.x, 0.8f, targetPosition.z);

		// Type indexes listFireballs directly, so it must lie within the list's range.
		GameObject tFireballObj = GameObject.Instantiate (listFireballs [type]);

		// set initial position
		tFireballObj.transform.position = fPosition;
		Fireball tFireball = tFireballObj.GetComponent<Fireball>();
		tFireball.motherTransform = shooter;
		tFireball.fFireballHitRange = attackRadius;

		// calculate the per frame movement
		Vector3 direction = fTarget - fPosition;
		// When shooter and target share x and z the direction is zero, so the fireball stays put.
		direction = direction.normalized;
		// Per-frame step is unit direction times speed over 30; e.g. speed 3 moves 0.1 units each
		// frame, so pace depends on frame rate.
		tFireball.speed = direction / 30 * speed;
		tFireball.nDamage = damage;

		// Only rightward travel turns the object 180 degrees; leftward or straight-along-z shots
		// keep the prefab's own facing.
		if (0 < direction.x)
		{
			// change the direction of the animation
			tFireballObj.transform.eulerAngles = new Vector3 (0, 180, 0);
		}

		tFireball.bActive = true;
	}

}

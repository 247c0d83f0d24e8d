using UnityEngine;

/// <summary>
/// A monster's projectile, launched by FireballManager: once active it flies by its per-frame step and hurts
/// the hero it comes within its hit range of, then vanishes; unspent, it vanishes after its flight time.
/// </summary>
public class Fireball : MonoBehaviour
{
	public bool bActive;
	public float fFireballHitRange;
	[HideInInspector]
	public Transform motherTransform;
	public int nDamage;
	public Vector3 speed;

	private float fFlightTime = 3.0f;
	private float fFlownTime;

	void Update()
	{
		if(!bActive)
		{
			return;
		}

		// The step is per frame; scaled by the time scale so a pause holds the fireball still.
		transform.position = transform.position + speed * Time.timeScale;
		fFlownTime += Time.deltaTime;

		if(null != CharacterManager.GetSharedInstance())
		{
			PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
			// A dead, fallen, rising or dashing hero, or one in its moment of safety after getting up,
			// is passed through.
			if(null != player && player.gameObject.activeSelf && !player.IsDead() && !player.IsDown() && !player.IsStandingUp() && !player.IsDash() && !player.GetFlagIgnoreDamageAtGetUp())
			{
				Vector3 diff = player.transform.position - transform.position;
				diff.y = 0;
				if(fFireballHitRange >= diff.magnitude)
				{
					player.SetAttackDamage(nDamage, transform.position, 0);
					bActive = false;
					Destroy(gameObject);
					return;
				}
			}
		}

		if(fFlightTime <= fFlownTime)
		{
			bActive = false;
			Destroy(gameObject);
		}
	}
}

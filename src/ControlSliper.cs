/*
 * Handles a thrown projectile. On its first hit on a unit tagged differently from its shooter, it
 * bounces back and deals damage, and may drop a gift, heal, stun or drain. Once active, touching
 * the shooter raises fury and returns it to the "_Items" pool.
 */
using UnityEngine;

public class ControlSliper : MonoBehaviour
{
	public bool IsActive;

	private CtrlUnit _Shooter;

	private CtrlUnit _Target;

	public CtrlUnit Shooter
	{
		get
		{
			return _Shooter;
		}
		set
		{
			_Shooter = value;
		}
	}

	private void OnEnable()
	{
		// Pooled objects are reused, so the owner is cleared on each enable, and hits are ignored
		// until a shooter is set.
		Shooter = null;
		_Target = null;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		_Target = collision.gameObject.GetComponent<CtrlUnit>();
		if (Shooter != null && _Target != null)
		{
			if (!IsActive && !Shooter.gameObject.CompareTag(_Target.gameObject.tag))
			{
				Reflect(collision.transform);
				// A value of 100 or more always drops; otherwise Random.Range(0, 100) yields 0–99,
				// so 30 gives 30%.
				if (Shooter.ShunShouProb >= 100f || Random.Range(0, 100) < Shooter.ShunShouProb)
				{
					ToolExtender.BirthRandomGift(Shooter, Shooter.transform.position, false);
				}
				// Each fury level adds 10% of base damage: base 20 at fury 3 deals 26.
				_Target.GetDamage(Shooter.BaseDamage + Shooter.FuryLevel * Shooter.BaseDamage * 0.1f, 1f);
				if (Shooter.XiXuePercent > 0f)
				{
					Shooter.Heal(Shooter.BaseDamage * Shooter.XiXuePercent * Shooter.CriFactor / 100f);
				}
				// The stun chance is 1% plus 0.1% per strength point, capped at 25% once strength
				// reaches 240.
				if (Random.Range(0f, 100f) <= Mathf.Min(1f + Shooter.CurHeroData.GetCurStr() * 0.1f, 25f))
				{
					_Target.AddBuff(ControlBuff.BuffType.Stun, 1f, Quaternion.Euler(-60f, 0f, 0f), Vector3.one, new Vector3(1f, 9f, 0f));
				}
				if (Shooter.SEnhanced)
				{
					ToolExtender.SuckBlood(_Target, Shooter, Shooter.CurHeroData.GetCurStr() * 0.5f);
				}
				GetComponent<SpriteRenderer>().color = Color.yellow;
				IsActive = true;
			}
			if (IsActive && Shooter == _Target)
			{
				Shooter.FuryLevel++;
				PoolManager.PoolsArray["_Items"].RecoverGameObject(gameObject);
			}
		}
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		_Target = collision.gameObject.GetComponent<CtrlUnit>();
		if (Shooter != null && _Target != null && IsActive && Shooter == _Target)
		{
			Shooter.FuryLevel++;
			PoolManager.PoolsArray["_Items"].RecoverGameObject(gameObject);
		}
	}

	private void OnDisable()
	{
		IsActive = false;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Rigidbody2D>().angularVelocity = 0f;
		GetComponent<SpriteRenderer>().color = Color.white;
	}

	private void Reflect(Transform collision)
	{
		// Reverses the velocity, then adds an impulse from the hit unit toward the shooter, plus
		// an upward kick of 1 or 2.
		GetComponent<Rigidbody2D>().velocity = -GetComponent<Rigidbody2D>().velocity;
		Vector2 normalized = ((Vector2)(Shooter.transform.position - collision.position)).normalized;
		GetComponent<Rigidbody2D>().AddTorque(Random.Range(100, 200));
		GetComponent<Rigidbody2D>().AddForce(normalized * 3f + Vector2.up * Random.Range(1, 3), ForceMode2D.Impulse);
	}
}

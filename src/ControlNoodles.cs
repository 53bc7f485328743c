/*
 * Drags this body toward the first hero every frame, plays a sound when a Player-tagged collider
 * touches it, and destroys its parent after nine seconds.
 */
using DG.Tweening;
using Kernal;
using UnityEngine;

public class ControlNoodles : MonoBehaviour
{
	private Rigidbody2D rb;

	private void Awake()
	{
		rb = GetComponent<Rigidbody2D>();
	}

	private void Start()
	{
		DOVirtual.DelayedCall(9f, delegate
		{
			Destroy(transform.parent.gameObject);
		}, true);
	}

	private void Update()
	{
		// The pull grows with distance to the hero and is scaled by deltaTime.
		rb.AddForce((CtrlGameManager.Instance.Heros[0].gameObject.transform.position - transform.position) * Time.deltaTime * 300f);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.CompareTag("Player"))
		{
			SoundManagerAddOne.Instance.PlaySound("paomianyishi");
		}
	}
}

/*
 * Moves this layer by a fraction of the camera's motion, and shifts its anchor so a repeating
 * background keeps covering the view.
 */
using UnityEngine;

public class ControlParallax : MonoBehaviour
{
	private Camera mcamera;

	public float parallax_value;

	private Vector2 length;

	private Vector3 startposition;

	private Vector3 originv;

	private void Awake()
	{
		originv = transform.localPosition;
		mcamera = Camera.main;
	}

	private void Start()
	{
		startposition = transform.position;
		length = GetComponentInChildren<SpriteRenderer>().bounds.size;
	}

	private void Update()
	{
		Vector3 distance = mcamera.transform.position * parallax_value;
		Vector3 relative = mcamera.transform.position - distance;
		// When the camera's unfollowed offset passes two sprite widths, the anchor jumps two
		// widths; with width 5 and anchor 0, relative x 11 moves the anchor to 10.
		if (relative.x > startposition.x + length.x * 2f)
		{
			startposition.x += length.x * 2f;
		}
		if (relative.x < startposition.x - length.x * 2f)
		{
			startposition.x -= length.x * 2f;
		}
		transform.position = new Vector3(startposition.x + distance.x, startposition.y, startposition.z);
	}
}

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
		originv = base.transform.localPosition;
		mcamera = Camera.main;
	}

	private void Start()
	{
		startposition = base.transform.position;
		length = GetComponentInChildren<SpriteRenderer>().bounds.size;
	}

	private void Update()
	{
		// At parallax_value 1 the layer follows the camera; at 0 it stays put.
		Vector3 vector = mcamera.transform.position * parallax_value;
		Vector3 vector2 = mcamera.transform.position - vector;
		// Past two sprite widths from the anchor, shift the anchor to loop.
		if (vector2.x > startposition.x + length.x * 2f)
		{
			startposition.x += length.x * 2f;
		}
		if (vector2.x < startposition.x - length.x * 2f)
		{
			startposition.x -= length.x * 2f;
		}
		vector.y = startposition.y;
		vector.z = startposition.z;
		base.transform.position = new Vector3(startposition.x + vector.x, vector.y, vector.z);
	}
}

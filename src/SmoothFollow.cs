/*
 * After movement each frame, eases the camera toward a point above the target and either behind it
 * or in front of it.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public bool lookInFace;
	public float distance = 6f;
	public float height = 3f;
	public float damping = 3f;

	void LateUpdate ()
	{
		if (!target)
			return;
		Vector3 _offset = new Vector3 (0f, height, lookInFace ? distance : -distance);
		// With damping 3 and a 1/30 s frame, t is 0.1, so the camera covers a tenth of the
		// remaining gap each frame.
		transform.position = Vector3.Lerp (transform.position, target.position + _offset, Time.deltaTime * damping);
	}
}

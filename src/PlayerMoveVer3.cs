/*
 * Moves the player forward each frame and steers it sideways from tilt or from which side is
 * touched, adding the distance covered to the score. It plays a fall on game over and a stand-up
 * afterwards.
 */
using System.Collections;
using UnityEngine;

public class PlayerMoveVer3 : MonoBehaviour
{
	public bool god;
	public float speed = 10f;
	public float sideSpeed = 8f;
	public float roadHalfWidth = 3f;

	void Start ()
	{
		// Every player subscribes to game over, which is why Fall checks that it is the chosen
		// player.
		Controller.OnGameOver += Fall;
	}

	void OnDisable ()
	{
		Controller.OnGameOver -= Fall;
	}

	void Update ()
	{
		if (StaticParams.isGameOver)
			return;
		float _side = 0f;
		if (StaticParams.inputMode == StaticParams.MobileInputMode.Accelerometer)
			_side = Input.acceleration.x;
		else if (Input.GetMouseButton (0))
			_side = Input.mousePosition.x < Screen.width / 2 ? -1f : 1f;
		float _step = speed * StaticParams.speedMultiplyer * Time.deltaTime;
		Vector3 _position = transform.position;
		// Worked example: speed 10 over a 1/30 s frame moves z by 0.333; a tilt of 0.5 moves x by
		// 0.133, and x is clamped to ±3.
		transform.position = new Vector3 (Mathf.Clamp (_position.x + _side * sideSpeed * Time.deltaTime, -roadHalfWidth, roadHalfWidth), _position.y, _position.z + _step);
		// One second at ScoreX2 adds 10 × 2 = 20 points.
		StaticParams.score += _step * StaticParams.scoreMultiplyer;
	}

	void Fall ()
	{
		if (gameObject == StaticParams.player)
			GetComponent<Animator> ().Play ("fallBack");
	}

	public IEnumerator Alive ()
	{
		GetComponent<Animator> ().Play ("standUpFromBack");
		yield return new WaitForSeconds (1f);
		GetComponent<Animator> ().Play ("Run");
		// The game-over flag clears only after the one-second stand-up, so movement and the timer
		// stay paused until then.
		StaticParams.isGameOver = false;
	}

	public void NullParams ()
	{
		// Centres the player sideways and keeps its height and distance travelled.
		transform.position = new Vector3 (0f, transform.position.y, transform.position.z);
	}
}

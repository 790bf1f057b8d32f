/*
 * Counts down the run's remaining time each frame while the game is not over. At zero it sets the
 * game-over flag and hands off to Controller, starting the story-mode ending coroutine or calling
 * GameOver. Setting the flag first stops any further countdown.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	public static GameTimer instance;
	public float timeLeft = 30f;
	public float timerBonus;

	void Awake ()
	{
		instance = this;
	}

	public void ResetTimer (float seconds)
	{
		timeLeft = seconds;
	}

	public void DropTimerBonus (float seconds)
	{
		timerBonus = seconds;
	}

	void Update ()
	{
		if (StaticParams.isGameOver)
			return;
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f) {
			StaticParams.isGameOver = true;
			if (Controller.isStoryMode)
				Controller.instance.StartCoroutine ("LevelStoryModeEnd");
			else
				Controller.instance.GameOver ();
		}
	}
}

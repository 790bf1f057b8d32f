using UnityEngine;

public class TaskController : MonoBehaviour
{
	public static TaskController instance;
	// Score task number n asks for a run of taskScoreStep * (n + 1).
	public int taskScoreStep = 100;
	public int taskReward = 50;

	void Awake ()
	{
		instance = this;
	}

	public void OnGameoverCheckCompletedTasks ()
	{
		int _task = PlayerPrefs.GetInt ("task");
		if (StaticParams.score >= taskScoreStep * (_task + 1)) {
			PlayerPrefs.SetInt ("task", _task + 1);
			PlayerPrefs.SetInt ("money", PlayerPrefs.GetInt ("money") + taskReward);
			PlayerPrefs.Save ();
		}
	}
}

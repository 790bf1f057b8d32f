using UnityEngine;

public static class Helpers
{
	/// <summary>
	/// Finds a scene object by name whether it is active or not, unlike GameObject.Find.
	/// </summary>
	public static GameObject Find (string name)
	{
		foreach (GameObject _go in Resources.FindObjectsOfTypeAll<GameObject> ()) {
			if (_go.name == name)
				return _go;
		}
		return null;
	}

	public static Object Find (string name, System.Type type)
	{
		GameObject _go = Find (name);
		if (type == typeof(GameObject))
			return _go;
		return _go.GetComponent (type);
	}
}

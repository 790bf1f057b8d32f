/*
 * Fills a road section with candies and bonuses cloned from the lists on the StaticParams
 * component beside Controller. It also turns their animators on or off and re-shows hidden
 * children.
 */
using System.Collections.Generic;
using UnityEngine;

public class Track : MonoBehaviour
{
	public float terrainSizeZ = 50f;
	public int candiesCount = 5;

	public void InstantiateCoins ()
	{
		List<GameObject> _candies = Controller.instance.GetComponent<StaticParams> ().list_Candies;
		for (int i = 0; i < candiesCount; i++) {
			// Any list entry can be picked, because Range's upper bound is exclusive; an empty
			// list fails when indexed.
			GameObject _candy = Instantiate (_candies [Random.Range (0, _candies.Count)]);
			// With 50 and 5 the candies sit 10 apart, at z offsets 0, 10, 20, 30 and 40 from the
			// section.
			_candy.transform.position = transform.position + new Vector3 (0f, 0f, i * terrainSizeZ / candiesCount);
			// Parenting keeps the world position and lets the section's animator and re-show
			// methods reach the candy.
			_candy.transform.parent = transform;
		}
	}

	public void StartRoteteAnimations ()
	{
		// The section's own animators are included along with its children's.
		foreach (Animator _animator in GetComponentsInChildren<Animator> ()) {
			_animator.enabled = true;
		}
	}

	public void StopRotateAnimations ()
	{
		foreach (Animator _animator in GetComponentsInChildren<Animator> ()) {
			_animator.enabled = false;
		}
	}

	public void ShowHiddenAgain ()
	{
		// Only direct children are switched back on.
		foreach (Transform _child in transform) {
			_child.gameObject.SetActive (true);
		}
	}

	public void DropBonus ()
	{
		List<GameObject> _bonuses = Controller.instance.GetComponent<StaticParams> ().list_Bonuses;
		GameObject _bonus = Instantiate (_bonuses [Random.Range (0, _bonuses.Count)]);
		_bonus.transform.position = transform.position;
		_bonus.transform.parent = transform;
		// Each bonus is recorded in Controller's list as well as parented to the section.
		Controller.instance.list_BonusesOnScene.Add (_bonus);
	}
}

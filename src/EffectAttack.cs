/*
 * Hides its object about 20 frames after it becomes visible, by counting end-of-frame yields.
 */
using UnityEngine;
using System.Collections;

public class EffectAttack : MonoBehaviour {

	void OnBecameVisible () {
		StartCoroutine (SetInvisible ());
	}

	IEnumerator SetInvisible () {
		int count = 0;
		while (count < 20) {
			count++;
			yield return new WaitForEndOfFrame ();
		}

		gameObject.SetActive (false);
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool of boss 4's darts, as FirePool is of the fireballs: an inactive dart is free.
/// </summary>
public class DartsPool : MonoBehaviour {

	[SerializeField]
	GameObject prefab;

	static DartsPool _singleton;

	public static DartsPool Instance {
		get {
			return _singleton;
		}
	}

	Dictionary<GameObject, Darts> dictionaryObject;

	void Awake () {
		_singleton = this;
		dictionaryObject = new Dictionary<GameObject, Darts> ();
		for (int i = 0; i < 3; i++) {
			Create ();
		}
	}

	public void DeactiveGameobject (GameObject go) {
		dictionaryObject [go].gameObject.SetActive (false);
	}

	/// <summary>
	/// Switches on the first free dart, or a new one when none is free.
	/// </summary>
	public Darts GetObject () {
		foreach (var dictionaryPairKeyValue in dictionaryObject) {
			if (!dictionaryPairKeyValue.Key.activeSelf) {
				dictionaryPairKeyValue.Key.SetActive (true);
				return dictionaryPairKeyValue.Value;
			}
		}
		Darts item = Create ();
		item.gameObject.SetActive (true);
		return item;
	}

	private Darts Create () {
		GameObject dart = GameObject.Instantiate (prefab, Vector3.zero, Quaternion.identity);
		dart.SetActive (false);
		dart.transform.SetParent (transform);
		Darts item = dart.GetComponent<Darts> ();
		dictionaryObject.Add (dart, item);
		return item;
	}
}

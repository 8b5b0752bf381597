/*
 * Switches on child Weapon objects one by one on a fixed frame schedule. Awake collects one Weapon
 * per child in child order, and Init resets the frame counter, resets each weapon and hides it.
 * Update counts frames and shows child i at its frame, from frame 10 up to frame 730.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusController : MonoBehaviour {
	private int countFrame;
	List<Weapon> listWeapon = new List<Weapon> ();

	void Awake () {
		for (int i = 0; i < transform.childCount; i++) {
			listWeapon.Add(transform.GetChild(i).GetComponent<Weapon>());
		}

		Init ();
	}

	public void Init () {
		countFrame = 0;

		for (int i = 0; i < transform.childCount; i++) {
			// A child with no Weapon component adds null to the list, and this check skips it.
			if(listWeapon[i] != null) {
				listWeapon [i].Init ();
				listWeapon [i].gameObject.SetActive(false);
			}
		}
	}
		
	// Update is called once per frame
	void Update () {
		// The counter counts Update calls, so the schedule depends on frame rate. After frame 730
		// nothing more is shown until Init runs again.
		countFrame++;

		if (countFrame == 10) {
			listWeapon [0].gameObject.SetActive (true);
		} else if (countFrame == 90) {
			listWeapon [1].gameObject.SetActive (true);
		} else if (countFrame == 130) {
			listWeapon [2].gameObject.SetActive (true);
		} else if (countFrame == 190) {
			listWeapon [3].gameObject.SetActive (true);
		} else if (countFrame == 270) {
			listWeapon [4].gameObject.SetActive (true);
		} else if (countFrame == 370) {
			listWeapon [5].gameObject.SetActive (true);
		} else if (countFrame == 450) {
			listWeapon [6].gameObject.SetActive (true);
		} else if (countFrame == 510) {
			listWeapon [7].gameObject.SetActive (true);
		} else if (countFrame == 630) {
			listWeapon [8].gameObject.SetActive (true);
		} else if (countFrame == 730) {
			listWeapon [9].gameObject.SetActive (true);
		}
	}
}

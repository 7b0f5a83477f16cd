/*
 * Base for character unlockers: conditionMet defaults to false and unlock does nothing.
 */
using UnityEngine;

public class UnlockBase : MonoBehaviour {

	protected virtual void Start () {

	}

	protected virtual bool conditionMet () {
		return false;
	}
	protected virtual void unlock (string character) {

	}
}

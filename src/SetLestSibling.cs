/*
 * Each time it is enabled, moves this object to the end of its parent's child list.
 */
using UnityEngine;

public class SetLestSibling : MonoBehaviour {

	void OnEnable () {
        transform.SetAsLastSibling();
	}
	
}

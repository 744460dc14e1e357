/*
 * Applies one sorting order to the renderers on this object and its active children at start.
 */
using UnityEngine;

public class UIEffectOrder : MonoBehaviourEx {

	public int order;

	// Use this for initialization
	void Start () {
		Renderer[] renders = GetComponentsInChildren<Renderer> ();
		foreach(Renderer render in renders) {
			render.sortingOrder = order;
		}
	}
}

using UnityEngine;

public class drop : MonoBehaviour {
	
	public Animator ani ;
	public AnimatorStateInfo aniinfo;
	public GameObject point;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		aniinfo = ani.GetCurrentAnimatorStateInfo (0);
		// The marker is shown only while base layer 0 is in the CCS_jumpin state. This is checked
		// every frame.
		if (aniinfo.IsName ("CCS_jumpin")) 
		{
			point.SetActive(true);
		}
		else
		{
			point.SetActive(false);
		}
	}


}

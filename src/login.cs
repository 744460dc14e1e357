/*
 * Sets up a login background animation. Start finds named scene objects, hides both wave objects
 * and fires the "open" trigger. Update keeps bado turned to 0 or 180 degrees about Y according to
 * faceto, which FaceTurn toggles, and the Wave methods show or hide the waves.
 */
using UnityEngine;

public class login : MonoBehaviour {

	public Animator ani;
	public GameObject bado;
	public GameObject waveS;
	public GameObject waveM;

	// Use this for initialization
	void Start () {
		ani = this.gameObject.GetComponent<Animator> ();
		bado = GameObject.Find ("login_bg_bado");
		waveS = GameObject.Find ("es_0024");
		waveM = GameObject.Find ("es_0025");
		waveS.SetActive (false);
		waveM.SetActive (false);
		ani.SetTrigger ("open");

	
	}
	
	// Update is called once per frame
	void Update () {
		if (faceto) {
			bado.transform.localEulerAngles = new Vector3 (0, 180, 0);
	
			
	
	
			
	
		} else {
			bado.transform.localEulerAngles = new Vector3 (0, 0, 0);
		}

	}



	bool faceto;
	public void FaceTurn()
	{
		faceto = !faceto;
		Debug.Log ("hashin!!!");

	}

	public void WaveOn()
	{
		waveS.SetActive (true);
	}

	public void WaveMove()
	{
		waveM.SetActive (true);
	}

	public void WaveStop()
	{
		waveM.SetActive (false);
	}
}

/*
 * Repeats the login background behaviour with extra steps in Start. It widens login_bg
 * horizontally to 1.086, hides the Canvas object, and after three seconds calls LoginAni, which
 * shows the UI again.
 */
using UnityEngine;

public class loginscene : MonoBehaviour {
	
	public Animator ani;
	public GameObject bado;
	public GameObject waveS;
	public GameObject waveM;
	public GameObject login_bg;
	public GameObject ui;

	// Use this for initialization
	void Start () {
		ani = this.gameObject.GetComponent<Animator> ();
		bado = GameObject.Find ("login_bg_bado");
		waveS = GameObject.Find ("es_0024");
		waveM = GameObject.Find ("es_0025");
		login_bg = GameObject.Find ("login_bg_00_R");
		login_bg.transform.localScale = new Vector3 ( 1.086f , 1f , 1f );
		waveS.SetActive (false);
		waveM.SetActive (false);
		ui=GameObject.Find("Canvas");
		ui.SetActive (false);
		ani.SetTrigger ("open");
		// Invoke looks the method up by its name string, so renaming LoginAni would break the
		// delayed call.
		Invoke("LoginAni",3f);
	}
	
	// Update is called once per frame
	void Update () {
		if (faceto) {
			bado.transform.localEulerAngles = new Vector3 (0, 180, 0);
		} else {
			bado.transform.localEulerAngles = new Vector3 (0, 0, 0);
		}
		
	}
	
	
	void LoginAni(){
		ui.SetActive (true);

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

/*
 * Turns the win celebration visuals on and off in two independent pairs. MoveWinEffect and
 * EndWinEffect handle the coin tower and panel animation, and LightWinEffect and EndLightWinEffect
 * handle the halo objects. Each pair has its own flag, so repeated start calls do nothing until
 * the matching end call.
 */
using UnityEngine;

public class WinEffect : MonoBehaviour
{
	public GameObject haloObj;
	public GameObject haloEdgeObj;
	public GameObject lightObj;
	GameObject instLightObj;

	public GameObject coinTowerObj;
	public GameObject panelAnimeObj;

	private bool isStart = false;
	private bool isStartLight = false;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void MoveWinEffect() {
		if (!isStart) {
			coinTowerObj.SetActive (true);
			panelAnimeObj.SetActive (true);
			haloObj.animation.Play ("haloEffectSize");
			isStart = true;
		}
	}
	
	public void EndWinEffect() {
		if (isStart) {
			coinTowerObj.SetActive (false);
			panelAnimeObj.SetActive (false);
			isStart = false;
		}
	}
	
	public void LightWinEffect() {
		if (!isStartLight) {
			// Resets the halo to unit scale instantly before showing it, so it starts from the
			// same size every time.
			iTween.ScaleTo(haloObj, Vector3.one, 0.0f);
			haloObj.SetActive (true);
			haloEdgeObj.SetActive (true);
			isStartLight = true;
		}
	}
	
	public void EndLightWinEffect() {
		haloObj.SetActive (false);
		haloEdgeObj.SetActive (false);
		isStartLight = false;
	}

}

/*
 * Raycasts from the main camera to find what was clicked, but only on the frame the left button
 * goes down.
 */
using UnityEngine;

public class TouchOrClick
{
	// このフレームでタッチ（クリック）されたオブジェクト。なければ null
	public static GameObject TouchedGameObject ()
	{
		if (!Input.GetMouseButtonDown (0) || Camera.main == null) {
			return null;
		}
		RaycastHit hit;
		if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit)) {
			return hit.collider.gameObject;
		}
		return null;
	}
}

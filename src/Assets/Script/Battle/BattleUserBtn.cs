/*
 * Defines a component whose Start and Update callbacks contain no code.
 */
using UnityEngine;

public class BattleUserBtn : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}

/*
 * Each frame, destroys its own object, or its parent when parentKill is set, once the required
 * ParticleSystem has no live particles.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ShurikenAutoDestract : MonoBehaviour {
	//自身のパーティクルが「生きているか」の判定に連動して
	//自身のゲームオブジェクトを破棄する

	public bool parentKill = false;


	void Update () {
		if(GetComponent<ParticleSystem>().IsAlive() == false)
		{
			if(parentKill){
				Destroy(transform.parent.gameObject);
			}else{
				Destroy(gameObject);
			}
		}
	}
}

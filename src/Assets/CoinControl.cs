/*
 * As an RPC, Init parents the chip under its betting area, shortening the Player and Banker tags
 * to P and B.
 */
using UnityEngine;

// 積み上げるチップ：ベットエリアの子になる（TableControl.DestroyChildrenで消される）
public class CoinControl : Photon.MonoBehaviour
{
	[PunRPC]
	public void Init(string areaTag)
	{
		if (areaTag == "Player") {
			areaTag = "P";
		}
		if (areaTag == "Banker") {
			areaTag = "B";
		}
		transform.parent = GameObject.Find(areaTag + "_area").transform;
	}
}

/*
 * Table networking on the GameControler object. Awake spawns the local player through Photon into
 * seat 0, and Seat fills the first empty seat after that with each other player. The master client
 * waits until every seated player reaches the deal phase, then advances them all. The RPCs replay
 * deals, squeeze opening and card motion, rotation and position, finding cards by object name.
 */
using UnityEngine;
using System.Collections;

// 卓の通信：プレイヤーの着席とGameControler宛てのRPC
public class NetworkGameController : Photon.MonoBehaviour
{
	public GameObject playerPrefab;				// NetworkPlayerのプレハブ（Resourcesの名前で生成）
	public Transform[] seats;					// 席の位置（0が自分）
	public Vector3[] squeezeCardPosition;		// 席ごとのスクイーズ位置

	BaccaratControl baccarat;
	DealControl dealControl;

	void Awake()
	{
		baccarat = GetComponent<BaccaratControl> ();
		dealControl = GetComponent<DealControl> ();
		// One slot per possible player; slot 0 holds the local player, so Seat starts from 1.
		baccarat.userScripts = new NetworkPlayer[LobbyController.GAME_MAX_PLAYER_COUNT];
		GameObject myPlayer = PhotonNetwork.Instantiate (playerPrefab.name, seats [0].position, seats [0].rotation, 0);
		baccarat.userScripts [0] = myPlayer.GetComponent<NetworkPlayer> ();
	}

	// 他のプレイヤーを空いている席に座らせる
	public void Seat(NetworkPlayer player)
	{
		for (int i = 1; i < baccarat.userScripts.Length; i++) {
			// A player arriving when every seat is taken is neither seated nor stored.
			if (baccarat.userScripts [i] == null) {
				baccarat.userScripts [i] = player;
				player.transform.position = seats [i].position;
				player.transform.rotation = seats [i].rotation;
				return;
			}
		}
	}

	// マスターは全員がディールの終わりに着くのを待って、次へ進める（DealControl.WaitTimer）
	public void StartMasterDealCheckTimer()
	{
		if (PhotonNetwork.isMasterClient) {
			// Restarting first stops any earlier check, so only one check runs at a time.
			StopCoroutine ("MasterDealCheck");
			StartCoroutine ("MasterDealCheck");
		}
	}

	IEnumerator MasterDealCheck()
	{
		// The loop ends without advancing anyone once the master is alone in the room.
		while (PhotonNetwork.room.playerCount > 1) {
			yield return null;
			bool isAll = true;
			foreach (NetworkPlayer player in baccarat.userScripts) {
				if (player != null && !player.isDealPhase) {
					isAll = false;
				}
			}
			if (isAll) {
				foreach (NetworkPlayer player in baccarat.userScripts) {
					if (player != null) {
						// Every client clears the flag and raises the state by one, so the next
						// check waits again for all players.
						player.photonView.RPC ("SetIsDealPhaseFlag", PhotonTargets.All, false, player.dealState + 1);
					}
				}
				yield break;
			}
		}
	}

	[PunRPC]
	public void DealComplete(int p1, int p2, int p3, int b1, int b2, int b3)
	{
		// Card ids arrive as three Player values then three Banker values and are stored before
		// DealCards starts.
		dealControl.cardIDs = new int[] { p1, p2, p3, b1, b2, b3 };
		dealControl.StartCoroutine (dealControl.DealCards ());
	}

	// スクイーズ中のカードを開く
	[PunRPC]
	public void SqueezeOpen()
	{
		baccarat.SqueezeOpenTimer.GetComponent<UnityEngine.UI.Image> ().fillAmount = 0;
	}

	[PunRPC]
	public void SyncMotion(string cardName, float speed, int motionID, bool isFace, int nameHash, float normalizedTime)
	{
		CardTap card = GameObject.Find (cardName).GetComponent<CardTap> ();
		card.animator.speed = speed;
		card.animator.SetInteger ("motionID", motionID);
		// Layer 0 with nameHash and normalizedTime puts the animation at the same state and point
		// as the sender's.
		card.animator.Play (nameHash, 0, normalizedTime);
		if (isFace && !card.isFace) {
			card.isFace = true;
			card.ChangeTexture (card.gameObject);
		}
	}

	[PunRPC]
	public void SetRotate(string cardName, Vector3 rotation)
	{
		iTween.RotateTo (GameObject.Find (cardName), rotation, 0.5f);
	}

	[PunRPC]
	public void SetPosition(string cardName, Vector3 position)
	{
		GameObject.Find (cardName).transform.localPosition = position;
	}
}

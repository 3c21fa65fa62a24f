/*
 * Lets a player at a baccarat table move to another table or go back to the lobby. This is allowed
 * only in the WATCH or BET state and only before the player has bet. Button handlers open a
 * confirmation dialog and set a wait flag, and Update polls the shared dialog status to act on a
 * confirmation. A room change fetches all room data, picks a credit tier, finds a joinable room
 * other than the current one, fetches that room's data, then leaves the Photon room. The Photon
 * callbacks then enter the chosen room and load the table scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RoomController : MonoBehaviour {
	/// <summary>
	/// Each handler sets one flag and clears the other, so a confirmation runs only the action
	/// whose dialog was opened.
	/// </summary>
	private bool isWaitDialogRoomChange;
	private bool isWaitDialogLobby;
	private BaccaratControl baccaratCont;
	private Button roomChangeBtn;

	private void Start() {
		PhotonNetwork.isMessageQueueRunning = true;
		baccaratCont = GameObject.Find("GameControler").GetComponent<BaccaratControl>();
	}

	private void Update() {
		// A status of 1 is taken as confirmation. Resetting it to 0 stops the same answer from
		// firing again on the next frame.
		if (isWaitDialogRoomChange && SystemControl.dialogInputStatus == 1) {
			isWaitDialogRoomChange = false;
			SystemControl.dialogInputStatus = 0;
			RoomIn();
		}
		if (isWaitDialogLobby && SystemControl.dialogInputStatus == 1) {
			isWaitDialogLobby = false;
			SystemControl.dialogInputStatus = 0;
			DBuser.ChangeRoom(null, "0");
			Application.LoadLevel("C_Lobby");
		}
	}

	public void PushRoomIn(Button btn) {
		roomChangeBtn = btn;
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		if (baccaratCont.state == BaccaratControl.GameState.WATCH ||
			baccaratCont.state == BaccaratControl.GameState.BET) {
			if (!baccaratCont.userScripts[0].isAlreadyBet) {
				// Below 100 credits ChoiseRoom finds no tier at all, so the change is refused
				// here.
				if (DBuser.GetCreditsAll() < 100L) {
					SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LESS_CHIP2"));
				} else {
					isWaitDialogLobby = false;
					isWaitDialogRoomChange = true;
					W_InputDialog.OpenDialog("changeToAnotherTableTxt", true, false);
				}
			} else {
				SystemControl.ShowMessageDialog("notGoOutGameTxt");
				roomChangeBtn.interactable = true;
			}
		} else {
			SystemControl.ShowMessageDialog("notGoOutGameTxt");
			roomChangeBtn.interactable = true;
		}
	}

	public void BackToLobby() {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		if (baccaratCont.state == BaccaratControl.GameState.WATCH ||
			baccaratCont.state == BaccaratControl.GameState.BET) {
			if (!baccaratCont.userScripts[0].isAlreadyBet) {
				isWaitDialogRoomChange = false;
				isWaitDialogLobby = true;
				W_InputDialog.OpenDialog("doYouOutTxt", true, false);
			} else {
				SystemControl.ShowMessageDialog("notGoOutGameTxt");
			}
		} else {
			SystemControl.ShowMessageDialog("notGoOutGameTxt");
		}
	}

	private void RoomIn() {
		SystemControl.ShowLoading("データを読み込み中です");
		SecretKeyController.isDispSecretKey = false;
		DBgameRoom.RetrieveGameDataAll(new DBgameRoom.DBgameRoomCallBack(RoomIn_callback));
	}

	private void RoomIn_callback(bool retrievingDataOK, bool networkError) {
		if (networkError) {
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
		} else {
			if (retrievingDataOK) {
				ChoiseRoom();
			} else {
				SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RETRIEVING_ROOMDATA_FAILED"));
				X_Loading.CloseThisDialog();
			}
		}
	}

	private void ChoiseRoom() {
		long credits = DBuser.GetCreditsAll();
		// Picks the highest tier the credits reach. For example, 250000 credits fails the 10000000
		// and 1000000 checks and passes the 100000 check, giving panel 4 and tens 1000.
		if (credits >= 10000000L) {
			LobbyTableBtnController.nowLobbyPanel = 6;
			TableControl.tens = 100000L;
		} else {
			if (credits >= 1000000L) {
				LobbyTableBtnController.nowLobbyPanel = 5;
				TableControl.tens = 10000L;
			} else {
				if (credits >= 100000L) {
					LobbyTableBtnController.nowLobbyPanel = 4;
					TableControl.tens = 1000L;
				} else {
					if (credits >= 10000L) {
						LobbyTableBtnController.nowLobbyPanel = 3;
						TableControl.tens = 100L;
					} else {
						if (credits >= 1000L) {
							LobbyTableBtnController.nowLobbyPanel = 2;
							TableControl.tens = 10L;
						} else {
							if (credits >= 100L) {
								LobbyTableBtnController.nowLobbyPanel = 1;
								TableControl.tens = 1L;
							} else {
								X_Loading.CloseThisDialog();
								Application.LoadLevel("C_Lobby");
								return;
							}
						}
					}
				}
			}
		}

		string roomName = string.Empty;
		// Searches from the player's tier downward. A room name is the tier digit followed by a
		// two-digit index, so tier 4 with index 3 gives "403". The index runs from 1 to
		// roomNumbers[i - 1] - 1, and the current room is skipped.
		for (int i = LobbyTableBtnController.nowLobbyPanel; i > 0; i--) {
			for (int j = 1; j < LobbyTableBtnController.roomNumbers[i - 1]; j++) {
				roomName = i.ToString() + j.ToString("D2");
				if (PhotonNetwork.room.name != roomName && DBgameRoom.CanInRoom(roomName)) {
					LobbyTableBtnController.nowLobbyPanel = i;
					break;
				}
				// Cleared so that a rejected candidate is not mistaken for a found room once the
				// inner loop ends.
				roomName = string.Empty;
			}
			if (roomName != string.Empty) {
				break;
			}
		}

		// No joinable room in any tier, so the player stays at the current table.
		if (roomName == string.Empty) {
			X_Loading.CloseThisDialog();
			return;
		}

		DBgameRoom.roomNo = int.Parse(roomName);

		// Reports the current room's count without this player, who is about to leave it.
		DBgameRoom.RefreshUserNum(null, PhotonNetwork.room.playerCount - 1);
		SystemControl.networkJob = SystemControl.NETWORK_JOB_ROOM_READ;
		DBgameRoom.RetrieveGameData(new DBgameRoom.DBgameRoomCallBack(PushRoomIn_callback));
	}

	private void PushRoomIn_callback(bool retrievingDataOK, bool networkError) {
		if (networkError) {
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();
			return;
		}
		if (retrievingDataOK) {
			// The chosen room number is kept in roomNo, which OnJoinedLobby later uses to enter
			// that room.
			PhotonNetwork.LeaveRoom();
		} else {
			Application.LoadLevel("C_Lobby");
		}
	}

	private void OnJoinedLobby() {
		Debug.Log("onjoinedlobby");
		StartCoroutine("EnterRoomGo");
	}

	private IEnumerator EnterRoomGo() {
		yield return new WaitForSeconds(1f);
		LobbyController.EnterRoom(DBgameRoom.roomNo.ToString(), DBgameRoom.gameSpeed);
	}

	private void OnPhotonCreateRoomFailed() {
		Debug.Log("OnPhotonCreateRoomFailed ");
	}

	private void OnPhotonJoinRoomFailed() {
		Debug.Log("OnPhotonJoinRoomFailed ");
	}

	private void OnJoinedRoom() {
		DBgameRoom.RefreshUserNum(null, PhotonNetwork.room.playerCount);
		// Stops Photon message processing while the table scene loads. Start turns it back on.
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel("table_1");
	}
}

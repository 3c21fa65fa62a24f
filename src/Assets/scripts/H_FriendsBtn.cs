/*
 * Joins the room of the friend whose row holds this button; the room number is this object's name.
 * It rejects the player when their chips are at the cap, then sets the table's scale from the room
 * number's hundreds digit. The player needs 100 times that scale in chips before the game data is
 * fetched and the room entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_FriendsBtn : MonoBehaviour
{
    public Button btn;

    public H_FriendsBtn() {
    }



    public void PushBtn()
    {
        if (MenuUI.isSound)
        {
            SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
        }

        if(DBuser.GetCreditsAll() >= SystemControl.MAX_CHIP)
        {
            SystemControl.ShowMessageDialog(LanguageController.Read("ERROR_OVER_CHIP"));

            return;
        }

        btn.interactable = false;
        SystemControl.ShowLoading();



        // The name is the table id that H_Friends wrote into the row.
        DBgameRoom.roomNo = int.Parse(gameObject.name);

        // For room 512, 512/100 = 5, so tens is 10000 and the player needs 1,000,000 chips. Panels
        // 1, 0 or above 6 use 1.
        LobbyTableBtnController.nowLobbyPanel = DBgameRoom.roomNo / 100;
        if (LobbyTableBtnController.nowLobbyPanel == 6)
        {
            TableControl.tens = 100000;
        }
        else if (LobbyTableBtnController.nowLobbyPanel == 5)
        {
            TableControl.tens = 10000;
        }
        else if (LobbyTableBtnController.nowLobbyPanel == 4)
        {
            TableControl.tens = 1000;
        }
        else if (LobbyTableBtnController.nowLobbyPanel == 3)
        {
            TableControl.tens = 100;
        }
		else if (LobbyTableBtnController.nowLobbyPanel == 2)
        {
            TableControl.tens = 10;
        }
		else
		{
			TableControl.tens = 1;
		}


        // 所持チップが100テーブル分以上か確認
        if(DBuser.GetCreditsAll() >= (TableControl.tens*100))
        {
            DBgameRoom.RetrieveGameData(CallBack);
        }else{
            SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_LESS_CHIP"));
            // On a failed check the button becomes usable again and the loading dialog closes.
            btn.interactable = true;
            X_Loading.CloseThisDialog();
        }

    }


    private void CallBack(bool result, bool networkError)
    {
        if (result && !networkError)
        {
            // Enters by the object's name, the same room id parsed above.
            LobbyController.EnterRoom(this.gameObject.name, DBgameRoom.gameSpeed);
        }else{
            X_Loading.CloseThisDialog();
            btn.interactable = true;
        } 

    }



}

/*
 * Builds the friends screen with following and followed tabs, plus an invite tab that uses
 * Facebook. Tab methods set the tab sprites and categoryToRetrieve, then ShowData stops the
 * background coroutines, calls GetFriends and requests every listed user's data with
 * StartLoadedList_callback as the callback. That callback builds the rows from
 * DBuser.targetUserDataAll and starts a coroutine that fetches avatars one at a time. Each
 * coroutine is paired with a flag so that it can be stopped by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using NCMB;
using Facebook;

public class H_Friends : MonoBehaviour {

	public static int myPopupLevel;
	public GameObject facebookBtn;
	public GameObject friendTreeObj;
	public Sprite[] tabSprites;
	public GameObject friendLine;
	/// <summary>
	/// The guide is hidden once the ALREADY_FACEBOOK PlayerPrefs value is 1.
	/// </summary>
	public GameObject FBGuideObj;


	/// <summary>
	/// True while the avatar coroutine runs; QuitCollectingFriendsAvatarImages calls StopCoroutine
	/// only when it is set.
	/// </summary>
	bool grabbingAvatarImages = false;
	/// <summary>
	/// Same role as the avatar flag, for the CollectUserNames coroutine.
	/// </summary>
	bool grabbingUserNames = false;
    int categoryToRetrieve;

    Transform listParent;
    Image[] tabImages;

    /// <summary>
    /// Replaced on each rebuild; the avatar coroutine compares its captured copy with this
    /// reference.
    /// </summary>
    GameObject[] friendChip = new GameObject[0];

	// Use this for initialization
	void Start () {

		listParent = GameObject.Find("H_friends_data").transform;

        // タブ系
        tabImages = new Image[3];
        tabImages[0] = GameObject.Find("H_tabFollowing").GetComponent<Image>();
        tabImages[1] = GameObject.Find("H_tabFollowed").GetComponent<Image>();
        tabImages[2] = GameObject.Find("H_tabInvite").GetComponent<Image>();

		// Opens on the following tab; it is called without an argument, so no button sound plays
		// on open.
		ShowFollowingData ();

		// ガイドはフェースブックログインしていない場合だけ表示する
		if (PlayerPrefs.GetInt ("ALREADY_FACEBOOK", 0) == 1) {
			FBGuideObj.SetActive (false);
		}

	}

	// Update is called once per frame
	void Update () {

		if(SystemControl.showingDialog) return;
		if(myPopupLevel < SystemControl.popupLevel) return; // 自分以下のポップアップレベルなら抜ける
	}

	// 画面が閉じられた時に呼ばれる。
	void OnDestroy(){
		QuitCollectingFriendsAvatarImages();
		QuitCollectingFriendsUserNames();
	}

	public void onRefresh()
	{
		Debug.Log(tabImages[0].sprite == tabSprites[1] || tabImages[1].sprite == tabSprites[1]);

		// フレンズタブかフォローワータブ、または画面が開いている時だけ、
		if (tabImages[0].sprite == tabSprites[1] || tabImages[1].sprite == tabSprites[1])
		{
			// Tab selection is read back from the sprites. The reload passes ShowData(bool,bool),
			// which on success runs the full ShowData again.
			DBuser.GetTargetUserDataAll(ShowData, DBuserList.userObjectId);
		}
	}

	public void ShowFollowedData(){
		if (MenuUI.isSound)
		{
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}

		// タブの更新:ついてきた人たち
		tabImages[0].sprite = tabSprites[0];
        tabImages[1].sprite = tabSprites[1];
        tabImages[2].sprite = tabSprites[0];

		// 表示データの更新：ついてきた人たち
		categoryToRetrieve = DBuserList.FRIENDS_FOLLOWED;
		ShowData ();
	}

	/// <summary>
	/// The button sound plays only when this is called with true.
	/// </summary>
	public void ShowFollowingData(bool isButtonSEPlay = false){

		if (MenuUI.isSound)
		{
			if (isButtonSEPlay)
			{
				Debug.Log("ShowFollowingData");
				SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
			}
		}

		// タブの更新:ついている人たち
		tabImages[0].sprite = tabSprites[1];
        tabImages[1].sprite = tabSprites[0];
        tabImages[2].sprite = tabSprites[0];

		// 表示データの更新：ついている人たち
        categoryToRetrieve = DBuserList.FRIENDS_FOLLOWING;

		ShowData ();
	}

	/// <summary>
	/// The network flag is ignored; a false result leaves the screen as it is.
	/// </summary>
	private void ShowData(bool result, bool network){

		if (result) {
			ShowData ();
		}
	}
	private void ShowData(){
		// The loading dialog is closed by CreateFriendsList or by the error path in
		// StartLoadedList_callback.
		SystemControl.ShowLoading ();

		// Both coroutines are stopped before the data they index changes.
		QuitCollectingFriendsAvatarImages();
		QuitCollectingFriendsUserNames();
		DBuserList.GetFriends(categoryToRetrieve);

		if (facebookBtn != null && friendTreeObj != null) {
			facebookBtn.SetActive (false);
			friendTreeObj.SetActive (true);
		}

		// Reads DBuserList.userObjectId as it stands once GetFriends has returned.
		DBuser.GetTargetUserDataAll(StartLoadedList_callback, DBuserList.userObjectId);
	}


	public void ShowInviteScreen()
	{
		if (MenuUI.isSound)
		{
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}

		tabImages[0].sprite = tabSprites[0];
        tabImages[1].sprite = tabSprites[0];
		tabImages[2].sprite = tabSprites[1];

		QuitCollectingFriendsAvatarImages();
		QuitCollectingFriendsUserNames();

		// When logged in, only the app request is sent and the list is not touched; otherwise the
		// Facebook button replaces the list.
		if (FB.IsLoggedIn)
		{
            FB.AppRequest("test mode", null, null, null, null, string.Empty, string.Empty, appRequestCallback);
		}else{
			if (facebookBtn != null && friendTreeObj != null) {
				facebookBtn.SetActive (true);
				friendTreeObj.SetActive (false);
			}
		}
	}

	void appRequestCallback(FBResult result)
	{

		Debug.Log("appRequestCallback " + result.Text);

		if (result != null)
		{
			// Responses that do not parse to a dictionary are ignored; "cancelled" is checked
			// before "request".
			var resultDictionary = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			if (resultDictionary == null) {
				return;
			}
			object obj = 0;
			if (resultDictionary.TryGetValue ("cancelled", out obj)) {
				Debug.Log("Request cancelled");
			}
			else if (resultDictionary.TryGetValue ("request", out obj)) {
				Debug.Log("Request sent " + obj.ToString());
			}

		}

	}

	public void PushToScreenE()
	{
		if (MenuUI.isSound)
		{
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}


		// Login uses the registration screen's callback.
		FB.Login("public_profile,email,user_friends", B_Registration.FBAuthCallback);

	}

	// フレンズ情報のリストデータを作る
	// 仲良しリスト、フレンド候補リスト共通で使えるようにする。
	private void CreateFriendsList()
	{
		if (listParent == null)
		{
			return;
		}
		GameObject sourceParent = listParent.gameObject;

		foreach (Transform n in sourceParent.transform)
		{
			Sprite avatar = n.FindChild("avatarImage").GetComponent<Image>().sprite;
			// Compared against the prefab's sprite, so only avatars loaded at runtime are
			// destroyed with their texture.
			if (avatar != friendLine.transform.FindChild("avatarImage").GetComponent<Image>().sprite) { // 読み込んだアバター画像だけを破棄する
				Destroy(avatar.texture);
				Destroy(avatar);
			}
			Destroy(n.gameObject);
		}

        friendChip = new GameObject[0];
        // Row j reads DBuser.targetUserDataAll[j], so that list needs at least friendsCount
        // entries.
        friendChip = new GameObject[DBuserList.friendsCount];

        Vector3 lineObjectPos = new Vector3(0, 0, 0);

		for (int j=0; j<DBuserList.friendsCount; j++)
		{

            friendChip[j] = (GameObject)Instantiate(friendLine, lineObjectPos, Quaternion.identity);

            friendChip[j].transform.SetParent(sourceParent.transform , false);
			//name
		
			NCMBObject curObj = DBuser.targetUserDataAll[j];
			friendChip[j].transform.FindChild("name").GetComponent<Text>().text = curObj ["userName"].ToString();


			// cuntry
			if(curObj.ContainsKey("country"))
				friendChip[j].transform.FindChild("country").GetComponent<Image>().sprite = LanguageController.ReadSpriteCountryFlag(curObj["country"].ToString());


			// level image
            friendChip[j].transform.FindChild("levelImage").GetComponentInChildren<Text>().text = ("Lv." + curObj["level"].ToString());

			// チップ数

			long freeCredits = System.Convert.ToInt64(curObj ["freeCredits"]);
			long paidCredits = System.Convert.ToInt64(curObj ["paidCredits"]);
			// "N0" uses the current culture, so 1500 free plus 250 paid shows as 1,750 in an
			// English culture.
			friendChip[j].transform.FindChild ("score").GetComponent<Text>().text = (freeCredits + paidCredits).ToString("N0"); // 桁区切りを入れる


			// "0" means the friend is in no room. Otherwise the id becomes both the text and the
			// object's name, and H_FriendsBtn parses that name as the room number.
			string tableId = curObj ["nowRoom"].ToString();
			if(tableId != "0"){
				friendChip[j].transform.FindChild ("tableId").GetComponent<Text>().text = tableId;
				friendChip[j].transform.FindChild("tableId").gameObject.name = tableId;
			}else{
				friendChip[j].transform.FindChild ("tableId").GetComponent<Text>().text = string.Empty;
				// With no room, the join button is disabled and the table icon is hidden.
				friendChip[j].transform.FindChild("tableId").GetComponent<Button>().enabled = false;
				friendChip[j].transform.FindChild ("table").gameObject.SetActive(false);
			}

		}


        // Started by name so that StopCoroutine(string) can stop it; stopping by name only works
        // for coroutines started this way.
        StartCoroutine("CollectLeadersAvatarImages");

		X_Loading.CloseThisDialog ();
	}

    // 非同期でアバター画像リストアップ
    private IEnumerator CollectLeadersAvatarImages()
    {
        // waitHere is a handshake: the loop polls every 0.05 seconds until the callback clears it,
        // so only one query is in flight.
        bool waitHere = false;
        grabbingAvatarImages = true;
        GameObject[] chips = friendChip; // 止められた後に届いた画像は、作り直したリストに入れない

        int i = 0;
        while (i < DBuserList.friendsCount)
        {
            if (grabbingAvatarImages == false) break;

            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("avatarImages");

            query.WhereEqualTo("userObjectId", DBuser.targetUserDataAll[i].ObjectId);
            waitHere = true;
            query.FindAsync((objList, e) =>
               {
                   // With no record or a query error the default avatar bytes are used, so the row
                   // still gets a new sprite.
                   byte[] avatarData;
                   if (e == null)
                   {
                       if (1 <= objList.Count)
                       {
                           string imageText = System.Convert.ToString(objList[0]["imageData"]);
                           // Base64を[]byteに戻しバイナリデータを生成する
                           avatarData = System.Convert.FromBase64String(imageText);
                       }
                       else
                       {
                           avatarData = SystemControl.GetBinDataOfTheFile("defaultAvatar");
                       }
                   }
                   else
                   {
                       avatarData = SystemControl.GetBinDataOfTheFile("defaultAvatar");
                   }

                   Texture2D t = new Texture2D(2048, 2048);

                   t.LoadImage(avatarData);
                   t.Apply(true, true);

                   Sprite avatarSprite = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), Vector2.zero);

                   // The lambda captures i, but the loop waits for the callback before
                   // incrementing it, so i still names this row.
                   if (chips == friendChip && i < friendChip.Length && friendChip[i] != null)
                   {
                       friendChip[i].transform.FindChild("avatarImage").gameObject.GetComponent<Image>().sprite = avatarSprite;
                   }

                   waitHere = false;
               });
            while (waitHere)
            {
                yield return new WaitForSeconds(0.05f);
            }

            i++;
        }
        // Cleared when every row has been handled or the loop was broken.
        grabbingAvatarImages = false;
    }

    // 非同期でユーザー名リストアップ
    private IEnumerator CollectUserNames()
    {
        // Uses the same one-query-at-a-time handshake to refresh names from the "user" class. A
        // missing record or an error gives a placeholder name.
        bool waitHere = false;
        grabbingUserNames = true;

        int i = 0;
        while (i < DBuserList.friendsCount)
        {
            if (grabbingUserNames == false) break;

            NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("user");
            query.WhereEqualTo("objectId", DBuser.targetUserDataAll[i].ObjectId);
            waitHere = true;
            query.FindAsync((objList, e) =>
               {
				   string name;
                   if (e == null)
                   {
                       if (1 <= objList.Count)
                       {
						   name = System.Convert.ToString (objList [0] ["userName"]);
                       } else {
						   name = "−−−";
					   }
                   } else {
					   name = "−−−";
				   }

				   // Writes both the shared name array and the row text; there is no generation
				   // check here, only a bounds check.
				   if (i < friendChip.Length && friendChip [i] != null) {
					   DBuserList.userName[i] = name;
					   friendChip[i].transform.FindChild("name").gameObject.GetComponent<Text>().text = name;
				   }

				   waitHere = false;
               });
            while (waitHere)
            {
                yield return new WaitForSeconds(0.05f);
            }

            i++;
        }
        grabbingUserNames = false;
    }


    private void QuitCollectingFriendsAvatarImages()
	{
		if (grabbingAvatarImages) {
			StopCoroutine ("CollectLeadersAvatarImages");
		}
        grabbingAvatarImages = false;
	}
    private void QuitCollectingFriendsUserNames()
    {
		if (grabbingUserNames) {
			StopCoroutine ("CollectUserNames");
		}
        grabbingUserNames = false;
    }

	// ランキング情報を取り出した後の挙動
	void StartLoadedList_callback(bool result, bool networkError)
	{
		// Fails on a network error, or on a false result when there are friends. An empty follow
		// list still builds an empty list.
		if (networkError || (!result && DBuserList.friendsCount > 0)) { // フォローが空なら取り出すユーザーもないので、そのまま作る
			SystemControl.ShowErrorDialog(LanguageController.Read(networkError ? "ERROR_NETWORK_FAILED" : "ERROR_RETRIEVING_USERDATA_FAILED"));
			X_Loading.CloseThisDialog();
			return;
		}
		CreateFriendsList();
	}



}

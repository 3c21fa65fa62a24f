/*
 * Builds the leaderboard screen with daily, yearly and gold tabs, and loads each listed player's
 * avatar in turn. Start caches the scene objects and asks for the server time. UpdateServerTime
 * uses that time to set the default daily and yearly dates, then makes the first GetLeaders
 * request with ShowLeadersList as its callback. ShowLeadersList rebuilds the rows and the header,
 * then starts a chain of avatar queries that asks for one row at a time. Tab and prev/next buttons
 * stop that chain, change the category or date and request again. Update retries the request when
 * the shared network error status asks for a retry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using NCMB;
using System.Linq; 

//ランキング画面画面で使う
public class G_Ranking : MonoBehaviour {

	/// <summary>
	/// Update skips its network handling while SystemControl.popupLevel is above this value.
	/// </summary>
	public static int myPopupLevel;
	public GameObject rankingLine;
	public Sprite defAvater;
	public Sprite[] tabSprites;

	/// <summary>
	/// Set true when a list is built. Tab and term buttons and OnDestroy set it false, and the
	/// avatar chain checks it before starting each next query, so clearing it ends the chain once
	/// the query already in flight returns.
	/// </summary>
	bool grabbingAvatarImages = false;
    /// <summary>
    /// The category asked for by the next request; it is copied to DBuserList.currentCategory only
    /// after a successful load.
    /// </summary>
    int categoryToRetrieve;

    VerticalLayoutGroup dataParent;
    GameObject headerObj;
    Text headerText;
    GameObject nextBtnObj;

    Image[] tabImages;

    /// <summary>
    /// Filled once from the server; UpdateHeader compares against it to hide the next button on the
    /// newest period.
    /// </summary>
    DateTime serverTime;


    /// <summary>
    /// Each rebuild replaces this with a new array, so its reference marks one generation of rows;
    /// avatar callbacks compare it with the copy they captured.
    /// </summary>
    GameObject[] rankingChip = new GameObject[0];

    // Use this for initialization
    void Start()
    {

        // GameObject.Find only sees active objects, so these must be active in the scene when
        // Start runs.
        dataParent = GameObject.Find("G_ranking_data").GetComponent<VerticalLayoutGroup>();
        headerObj = GameObject.Find("G_rankingHeader");
        headerText = GameObject.Find("G_rankingHeaderText").GetComponent<Text>();
        nextBtnObj = GameObject.Find("G_buttonNextTerm");

        tabImages = new Image[3];
        tabImages[0] = GameObject.Find("G_tabDaily").GetComponent<Image>();
        tabImages[1] = GameObject.Find("G_tabLeader").GetComponent<Image>();
        tabImages[2] = GameObject.Find("G_tabGold").GetComponent<Image>();

        categoryToRetrieve = DBuserList.LEADER_DAILY;

        // Update retries GetLeaders only while networkJob still holds this value.
        SystemControl.networkJob = 21; // ランキング
        // No leaders are requested until the server time arrives, because the default dates are
        // derived from it.
        SystemControl.GetServerTime(UpdateServerTime);

    }

    private void UpdateServerTime(bool result, DateTime _serverTime) {

		if(result){
			serverTime = _serverTime;

			// If the server's date is day D, the first daily list shown is for day D-1.
			DBuserList.dailyDate = serverTime.Date.AddDays(-1); // 日次の初期値は昨日
			DBuserList.yearlyDate = serverTime.Date; // 年次の初期値は今年

			if (DBuserList.rankingCache != null) // オフラインはリストをクリア
				DBuserList.rankingCache.Clear();
			DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
		}else{
			// On failure no leaders request is made, so the list stays empty.
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_NETWORK_FAILED") + "(code:201)") ;

		}

    }

    // Update is called once per frame
    void Update() {

		if(SystemControl.showingDialog) return;
		if(myPopupLevel < SystemControl.popupLevel) return; // 自分以下のポップアップレベルなら抜ける
			
		// While in this state nothing is retried and the status is left as it is.
		if(SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_YES){ // 取り出しデータなしは無視
			return;
		}
		// The status is reset without a new request.
		if(SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_YES){ // リスタートは無視
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;
		}

		// The status is reset first so the next frame does not fire the retry again.
		if(SystemControl.networkErrorStatus == SystemControl.NETWORK_ERROR_PAC_YES_DLG_NO){ // リトライ
			SystemControl.networkErrorStatus = SystemControl.NETWORK_ERROR_NO;

			if(SystemControl.networkJob == 21){
				DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
			}
			return;
		}

    }

	void OnDestroy(){
		// Stops the avatar chain, so a callback that arrives late neither sets a sprite nor asks
		// for the next row.
		QuitCollectingLeadersAvatarImages();
	}

	//デイリーデータの表示
    public void ShowDailyData()
    {
        if (MenuUI.isSound)
        {
            SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
        }

        // Stops the old list's chain; ShowLeadersList starts a new one after the new data loads.
        QuitCollectingLeadersAvatarImages();

        categoryToRetrieve = DBuserList.LEADER_DAILY;
        DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
    }

	//リーダーズデータの表示
    public void ShowLeaderData()
    {
        if (MenuUI.isSound)
        {
            SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
        }

        QuitCollectingLeadersAvatarImages();

        categoryToRetrieve = DBuserList.LEADER_YEARLY;
        DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
    }

	//ジャックポットデータの表示
    public void ShowGoldData()
    {
        if (MenuUI.isSound)
        {
            SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
        }

        QuitCollectingLeadersAvatarImages();

        categoryToRetrieve = DBuserList.LEADER_GOLD;
        DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
    }

	//次回データの表示
    public void ShowNextTermData()
    {
        if (MenuUI.isSound)
        {
            SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
        }

        QuitCollectingLeadersAvatarImages();

        // Reads the category of the list last shown successfully, not the one last requested.
        categoryToRetrieve = DBuserList.currentCategory;
        switch (categoryToRetrieve)
        {
            case DBuserList.LEADER_DAILY: // デイリー
                // Moves one day forward; UpdateHeader hides this button once the date reaches
                // yesterday.
                DBuserList.dailyDate = DBuserList.dailyDate.AddDays(1);
                DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
                break;
            case DBuserList.LEADER_YEARLY: // イヤリー
                DBuserList.yearlyDate = DBuserList.yearlyDate.AddYears(1);
                DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
                break;
            case DBuserList.LEADER_GOLD: // ゴールド
                break;
        }


    }

	//前回データの表示
    public void ShowPrevTermData()
    {
        if (MenuUI.isSound)
        {
            SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
        }

        QuitCollectingLeadersAvatarImages();

        categoryToRetrieve = DBuserList.currentCategory;
        switch (categoryToRetrieve)
        {
            case DBuserList.LEADER_DAILY: // デイリー
                // Moves one day back; this code sets no lower limit.
                DBuserList.dailyDate = DBuserList.dailyDate.AddDays(-1);
                DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
                break;
            case DBuserList.LEADER_YEARLY: // イヤリー
                DBuserList.yearlyDate = DBuserList.yearlyDate.AddYears(-1);
                DBuserList.GetLeaders(ShowLeadersList, categoryToRetrieve);
                break;
            case DBuserList.LEADER_GOLD: // ゴールド
                break;
        }

    }


	// ヘッダーの更新（タイトル、日付の変更）
    private void UpdateHeader(int _category)
    {

        string headerString = string.Empty;
        bool headerVisible = true;

		if(_category == DBuserList.LEADER_DAILY){
            // Year, then zero-padded month and day, so month 3 day 5 of a year shows as
            // year/03/05.
            headerString = DBuserList.dailyDate.Year.ToString() + "/" + DBuserList.dailyDate.Month.ToString("00") + "/" + DBuserList.dailyDate.Day.ToString("00");
            headerVisible = true;
			// The next button is hidden when the list shown is yesterday's, the newest daily list.
			nextBtnObj.SetActive(DBuserList.dailyDate.Date == serverTime.AddDays(-1).Date ? false : true);


            // Sprite 1 marks the selected tab and sprite 0 the others.
            tabImages[0].sprite = tabSprites[1];
            tabImages[1].sprite = tabSprites[0];
            tabImages[2].sprite = tabSprites[0];
		}
		if(_category == DBuserList.LEADER_YEARLY){
            headerString = DBuserList.yearlyDate.Year.ToString();
            headerVisible = true;
			// The next button is hidden on the server's current year.
			nextBtnObj.SetActive(DBuserList.yearlyDate.Year == serverTime.Year ? false : true);

            tabImages[0].sprite = tabSprites[0];
            tabImages[1].sprite = tabSprites[1];
            tabImages[2].sprite = tabSprites[0];
        }
		if(_category == DBuserList.LEADER_GOLD){
            // Gold has no period, so the header is hidden and its text stays empty.
            headerVisible = false;

            tabImages[0].sprite = tabSprites[0];
            tabImages[1].sprite = tabSprites[0];
            tabImages[2].sprite = tabSprites[1];

        }


        headerText.text = headerString;
        headerObj.SetActive(headerVisible);

        // 60 pixels of top padding keep the rows clear of the header; the padding drops to 0 when
        // the header is hidden.
        dataParent.padding.top = headerVisible ? 60 : 0;

    }


	// ランキングデータリストを作る。
	private void ShowLeadersList(bool statusOK, bool networkError)
	{

		// On a network error the old rows stay on screen.
		if (networkError)
		{
			SystemControl.ShowNetworkErrorDialog();
			X_Loading.CloseThisDialog();

			return;
		}


		if (statusOK)
		{
            GameObject sourceParent = dataParent.gameObject;

			if (sourceParent != null)
			{
				foreach (Transform n in sourceParent.transform)
				{
                    // Runtime-loaded avatars own their sprite and texture, so both are destroyed
                    // here. The shared default avatar is recognised by name and kept.
                    if(n.FindChild("avatarImage").gameObject.GetComponent<Image>().sprite.name != defAvater.name)
                    {
                        Destroy(n.FindChild("avatarImage").gameObject.GetComponent<Image>().sprite.texture);
                        Destroy(n.FindChild("avatarImage").gameObject.GetComponent<Image>().sprite);
                    }
                    Destroy(n.gameObject);
				}
			}

            // Frees the destroyed textures' memory before the new rows load more.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            rankingChip = new GameObject[0];
            // A new array reference, sized by leadersCount, so callbacks from the previous chain
            // no longer match it.
            rankingChip = new GameObject[DBuserList.leadersCount];

			Vector3 rankingPos = new Vector3(0, 0, 0);

			if (DBuserList.leadersCount > 0)
			{
                Debug.Log(DBuserList.leadersCount + " " + DBuserList.userName.Length);

                for (int j = 0; j < DBuserList.leadersCount; j++)
				{

                    // Row j shows rank j+1 and reads index j of the parallel arrays userName,
                    // userValue and userCountry.
                    rankingChip[j] = (GameObject)Instantiate(rankingLine, rankingPos, Quaternion.identity);
                    rankingChip[j].name = "rankingChip" + j;

                    rankingChip[j].transform.SetParent(sourceParent.transform, false);
					rankingChip[j].transform.FindChild("name").gameObject.GetComponent<Text>().text = DBuserList.userName[j];
                    // "#,0" adds group separators, so 1234567 becomes 1,234,567.
                    rankingChip[j].transform.FindChild("score").gameObject.GetComponent<Text>().text = DBuserList.userValue[j].ToString("#,0");


					// 順位のフォント設定
					rankingChip[j].transform.FindChild("rankingImage").transform.FindChild("rankingText").gameObject.GetComponent<Text>().text = (j+1).ToString();

                    // Each row starts with the default avatar until the chain replaces it.
                    rankingChip[j].transform.FindChild("avatarImage").GetComponent<Image>().sprite = defAvater;

                    rankingChip[j].transform.FindChild("country").GetComponent<Image>().sprite = LanguageController.ReadSpriteCountryFlag(DBuserList.userCountry[j]);

                }
				

			}



			// ヘッダーの更新
            DBuserList.currentCategory = categoryToRetrieve;
            // Runs after currentCategory is set, so prev/next act on the list now on screen.
            UpdateHeader(DBuserList.currentCategory);

            // The flag must be true before the chain starts, because the chain checks it at row 0.
            grabbingAvatarImages = true;
			CollectLeadersAvatarImages(0);
			X_Loading.CloseThisDialog();

		}
		else
		{
			// statusOK false leaves the previous rows in place.
			SystemControl.ShowErrorDialog(LanguageController.Read("ERROR_RETRIEVING_LEADERS_FAILED"));
			X_Loading.CloseThisDialog();
		}


    }

    public void onUpdateItem(Vector2 param)
    {
        Debug.Log(param);
    }



	/// <summary>
	/// Asks for row nowId's avatar and starts the query for nowId+1 only from inside its callback,
	/// so only one query is in flight and rows load in order. The chain ends at leadersCount, at a
	/// null userObjectId, or when the flag is cleared.
	/// </summary>
	void CollectLeadersAvatarImages(int nowId)
	{
		byte[] avatarData = null;

		if (DBuserList.leadersCount > nowId && DBuserList.userObjectId[nowId] != null && grabbingAvatarImages == true)
		{
			NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("avatarImages");
			// Captured so that callbacks can tell whether the list was rebuilt while they waited.
			GameObject[] chips = rankingChip; // 問い合わせ中にリストが作り直されたら、この連鎖は止める

			query.WhereEqualTo("userObjectId", DBuserList.userObjectId[nowId]);
			query.FindAsync((objList, e) =>
				{
					if (e == null)
					{
						if (1 <= objList.Count)
						{
                            // Only the first matching record is used.
                            string imageText = Convert.ToString(objList[0]["imageData"]);

                            // Base64を[]byteに戻してテクスチャデータを生成する
                            avatarData = Convert.FromBase64String(imageText);
                        }
					}

                    Debug.Log("myAvatar " + avatarData);

                    //画像取得
                    if (avatarData != null && avatarData.Length > 0)
                    {
                        // LoadImage resizes the texture to the decoded image. Apply(true, true)
                        // builds mipmaps and drops the CPU-side copy.
                        Texture2D t = new Texture2D(2048, 2048);

                        t.LoadImage(avatarData);
                        t.Apply(true, true);

                        // Uses the whole texture, with the pivot at the bottom-left corner.
                        Sprite avatarSprite = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), Vector2.zero);

						// The sprite is attached only if the same generation of rows is still
						// shown and the row exists.
						if (grabbingAvatarImages == true && chips == rankingChip && nowId < rankingChip.Length && rankingChip[nowId] != null)
						{
							rankingChip[nowId].transform.FindChild("avatarImage").gameObject.GetComponent<Image>().sprite = avatarSprite;
						}

						avatarData = null;
					}
					// 再帰的に呼び出し。

					if (grabbingAvatarImages == true && chips == rankingChip && DBuserList.leadersCount > (nowId + 1))
					{
                        // The next row is queried even when this row had no avatar, as long as the
                        // chain is still on the same list.
                        Debug.Log("images loop " + nowId);
						CollectLeadersAvatarImages(nowId + 1);
					}

				});
		}
		else
		{
			// Marks the chain as finished, whether it reached the end or could not go on.
			grabbingAvatarImages = false;
		}
	}
	/// <summary>
	/// Only clears the flag; a query already sent still returns, but its callback does nothing
	/// more.
	/// </summary>
	private void QuitCollectingLeadersAvatarImages()
	{
		grabbingAvatarImages = false;
	}
}

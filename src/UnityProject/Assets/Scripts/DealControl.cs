/*
 * Plays one networked baccarat hand from card choice to payout. PreDealCards draws six card
 * indices from a throwaway copy of the shoe, applies the third-card rules (with BankerHit3rd), and
 * broadcasts the indices in a buffered Photon RPC. DealCards later reads those indices from
 * cardIDs and settles the local player's bets up front through BetResult. It then animates each
 * card, hands two-card and third-card reveals to SqueezeShow when a seated user squeezes, and runs
 * JudgePair before the third cards. Each dealing step reads and advances the shared dealState
 * counter. A run that starts with dealState already past a step snaps that card into place instead
 * of animating it. Table state such as totalCards, state and userScripts is read and written on
 * BaccaratControl, and userScripts[0] is treated as the local user throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DealControl : MonoBehaviour
{
	/// <summary>
	/// Its Text component is rewritten with baccarat.totalCards after every card leaves the shoe.
	/// </summary>
	public GameObject totalCardsText;
	Text totalCardsTextComp;
	
	public GameObject cardPrefab;
	public GameObject redCardPrefab;
	public GameObject spawnPos;
	
	public Transform playerSidePoss;
	public Transform playerCardPos1;
	public Transform playerCardPos2;
	public Transform playerCardPos3;
	public Transform bankerSidePoss;
	public Transform bankerCardPos1;
	public Transform bankerCardPos2;
	public Transform bankerCardPos3;
	/// <summary>
	/// Moved to the squeezing seat's position from NetworkGameController during a squeeze; cards
	/// are parented to it while they are squeezed and unparented afterwards.
	/// </summary>
	public Transform squeezeCardPos;
	
	[HideInInspector]
	public int playerPoint = 0;
	[HideInInspector]
	public int bankerPoint = 0;
	[HideInInspector]
	public GameObject p1Card = null;
	[HideInInspector]
	public GameObject p2Card = null;
	[HideInInspector]
	public GameObject p3Card = null;
	[HideInInspector]
	public GameObject b1Card = null;
	[HideInInspector]
	public GameObject b2Card = null;
	[HideInInspector]
	public GameObject b3Card = null;
	
	[HideInInspector]
	public bool isPP;
	[HideInInspector]
	public bool isBP;
	[HideInInspector]
	public bool isPPWin;
	[HideInInspector]
	public bool isBPWin;
	
	public GameObject SqueezeCanvas;
	/// <summary>
	/// Recomputed at the start of every DealCards from SqueezeTypeController.settingType; false
	/// only for SqueezeType.None.
	/// </summary>
	public static bool isSqueeze = true;
	/// <summary>
	/// Index into baccarat.userScripts of the user squeezing that side, or -1 for nobody; written
	/// as a side effect of IsSqueezeUser.
	/// </summary>
	int playerSqueezeID = -1;
	int bankerSqueezeID = -1;
	[HideInInspector]
	public static bool isCardTransformSync = false;
	/// <summary>
	/// Raised when a squeeze begins: both flags for the two-card squeeze, only the first for a
	/// third-card squeeze.
	/// </summary>
	public static bool isSqueezeDo1 = false;
	public static bool isSqueezeDo2 = false;
	
	[HideInInspector]
	public bool playerWin = false;
	[HideInInspector]
	public bool playerLose = false;
	[HideInInspector]
	public bool bankerWin = false;
	[HideInInspector]
	public bool bankerLose = false;

	/// <summary>
	/// Progress counter for the hand. Values 0-4 cover the four opening cards, 4-8 the player
	/// two-card squeeze, 8-12 the banker squeeze, 12-16 the player third card, 16-20 the banker
	/// third card, and 20 means finished. Each step animates only when the counter equals that
	/// step's value.
	/// </summary>
	public int dealState = 0;
	[HideInInspector]
	public bool isDemoGame = false;
	
	TrumpCards  trumpCards;
	BaccaratControl baccarat;
	TableControl tableControl;
	/// <summary>
	/// Distinct cards still in the shoe. A card leaves the list only when its sets count reaches
	/// zero.
	/// </summary>
	List<CardAssets> allCardsTemp;
	/// <summary>
	/// Inputs to BankerHit3rd. They must be set for the current hand before it is called.
	/// </summary>
	bool playerHit3rd = false;
	int p3rdCardValue = 0;
	[HideInInspector]
	public int[] cardIDs;
	/// <summary>
	/// Working references to the cards and home positions of the side currently being squeezed,
	/// assigned at the start of each SqueezeShow branch.
	/// </summary>
	GameObject temp1card, temp2card, temp3card;
	Transform tempPos1, tempPos2, tempPos3;
	NetworkGameController netController;
	NetworkPlayer myPlayer;
	/// <summary>
	/// True when DealCards reached the third-card stage with dealState already at 12 or more.
	/// JudgePair then skips voice, sounds and win effects.
	/// </summary>
	bool isNoThereRoom=false;

	void Start()
	{
		totalCardsTextComp = totalCardsText.GetComponent<Text> ();

		// All three controllers are expected on the object named GameControler; a missing one
		// makes the GetComponent result null and later calls fail.
		trumpCards = GameObject.Find ("GameControler").GetComponent<TrumpCards> ();
		baccarat = GameObject.Find ("GameControler").GetComponent<BaccaratControl> ();
		tableControl = GameObject.Find ("GameControler").GetComponent<TableControl> ();
		netController = gameObject.GetComponent<NetworkGameController> ();

		// Index 0 of userScripts is taken as the local user everywhere in this class.
		myPlayer = baccarat.userScripts [0];

		// The list is a new container, but it holds the same CardAssets objects, so changes to
		// sets are seen through trumpCards.allCards too.
		allCardsTemp = new List<CardAssets> (trumpCards.allCards);
	}
	
	public void ResetAllCards(){
		// Init runs first so that the copy below reflects the reinitialised deck.
		trumpCards.Init ();
		allCardsTemp = new List<CardAssets> (trumpCards.allCards);
	}
	
	public void PreDealCards(){
		SetRoomEnterPermission (false);
		// A scratch copy: removals during the pick leave allCardsTemp untouched, and the real draw
		// happens later in DealCards.
		List<CardAssets> tempAllCards = new List<CardAssets>(allCardsTemp);
		
		// Every pick is uniform over the distinct cards still listed, not weighted by sets.
		CardAssets p1Card = SelectCard(tempAllCards, tempAllCards.Count);
		playerPoint = p1Card.value;
		PreCardSetCount (tempAllCards, p1Card);
		
		CardAssets b1Card = SelectCard(tempAllCards, tempAllCards.Count);
		bankerPoint = b1Card.value;
		PreCardSetCount (tempAllCards, b1Card);
		
		CardAssets p2Card = null;
		// Win picks the card that makes the two-card total highest and Lose the lowest. If both
		// flags are set, the FindMinCard result overwrites the other.
		if(playerWin){
			p2Card = FindMaxCard(tempAllCards, playerPoint);
		}
		if(playerLose){
			p2Card = FindMinCard(tempAllCards, playerPoint);
		}
		if (!playerWin && !playerLose) {
			p2Card = SelectCard (tempAllCards, tempAllCards.Count);
		}
		
		playerPoint += p2Card.value;
		PreCardSetCount (tempAllCards, p2Card);
		
		CardAssets b2Card = null;
		if (bankerWin) {
			b2Card = FindMaxCard (tempAllCards, bankerPoint);
		}
		if (bankerLose) {
			b2Card = FindMinCard (tempAllCards, bankerPoint);
		} 
		if (!bankerWin && !bankerLose) {
			b2Card = SelectCard(tempAllCards, tempAllCards.Count);
		}
		
		bankerPoint += b2Card.value;
		PreCardSetCount (tempAllCards, b2Card);
		
		CardAssets p3Card = null;
		// The player draws on a two-card total of 0-5 unless the banker has a natural 8 or 9.
		if (playerPoint % 10 <= 5 && bankerPoint % 10 < 8) {
			p3Card = SelectCard (tempAllCards, tempAllCards.Count);
			playerPoint += p3Card.value;
			PreCardSetCount (tempAllCards, p3Card);
		}
		
		CardAssets b3Card = null;
		// These must be filled in before BankerHit3rd, which reads them. Calling it also sets
		// baccarat.isBankerNatural when the banker total is 8 or 9.
		p3rdCardValue = (p3Card != null) ? p3Card.value : 0;
		playerHit3rd = (p3Card != null);
		if (BankerHit3rd()) {
			b3Card = SelectCard(tempAllCards, tempAllCards.Count);
			bankerPoint += b3Card.value;
			PreCardSetCount (tempAllCards, b3Card);
		}
		// PreCardSetCount lowered sets on the shared card objects. This loop adds back one for
		// each slot, so a card picked twice gets two back and the shoe counts end unchanged.
		foreach (CardAssets card in new CardAssets[] { p1Card, p2Card, p3Card, b1Card, b2Card, b3Card }) {
			if (card != null) card.sets++;	// ここでは選ぶだけ。シューから引くのはDealCardsのCardSetCount
		}
		
		cardIDs = new int[6];
		// Maps each chosen card back to its index by reference. A null third card matches nothing
		// and is marked -1 just below.
		for(int i=0; i<trumpCards.allCards.Length; i++){
			if(trumpCards.allCards[i] == p1Card){
				cardIDs[0] = i;
			}
			if(trumpCards.allCards[i] == p2Card){
				cardIDs[1] = i;
			}
			if(trumpCards.allCards[i] == p3Card){
				cardIDs[2] = i;
			}
			if(trumpCards.allCards[i] == b1Card){
				cardIDs[3] = i;
			}
			if(trumpCards.allCards[i] == b2Card){
				cardIDs[4] = i;
			}
			if(trumpCards.allCards[i] == b3Card){
				cardIDs[5] = i;
			}
		}
		
		if (p3Card == null) {
			cardIDs [2] = -1;
		}
		if (b3Card == null) {
			cardIDs [5] = -1;
		}
		// Buffered via the server, so every client, including players who join later, receives the
		// same six indices.
		this.gameObject.GetPhotonView ().RPC("DealComplete", PhotonTargets.AllBufferedViaServer, cardIDs[0], cardIDs[1], cardIDs[2], cardIDs[3], cardIDs[4], cardIDs[5]);
	}

	public IEnumerator DealCards() {
		if (SqueezeTypeController.settingType == SqueezeType.None) {
			isSqueeze = false;
		} else {
			isSqueeze = true;
		}
		baccarat.userScripts [0].isSqueezeParam = MenuUI.isSqueeze;
		// CARDDIRECTION 1, which is also the default, means vertical; any other stored value turns
		// on horizontal squeezing.
		baccarat.userScripts [0].isSqueezeDirectionHorizontal = (PlayerPrefs.GetInt ("CARDDIRECTION", 1) == 1) ? false : true;
		
		p3rdCardValue = 0;
		isPP = false;
		isBP = false;
		isPPWin = false;
		isBPWin = false;
		
		playerPoint = 0;
		bankerPoint = 0;
		
		// Cleared so that the two IsSqueezeUser calls below, whose results are ignored here,
		// record this hand's squeezer indices fresh.
		playerSqueezeID = -1;
		bankerSqueezeID = -1;
		IsSqueezeUser (true);
		IsSqueezeUser (false);

		// On a full shoe at the start of a hand, two face-down cards are shown, discarded and
		// counted out of totalCards.
		if (baccarat.totalCards == baccarat.defTotalCards && dealState == 0) {
			//burned card
			if(MenuUI.isVoice)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_burningcard"));
			GameObject burnCard1 = Instantiate (cardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
			iTween.MoveTo (burnCard1, playerCardPos1.position, 0.5f);
			GameObject burnCard2 = Instantiate (cardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
			iTween.MoveTo (burnCard2, bankerCardPos1.position, 0.5f);
			yield return new WaitForSeconds (1.5f);
			Vector3 pos = spawnPos.transform.position;
			// Negating x sends the cards to the mirror of the spawn point before they are
			// destroyed.
			pos.x = -pos.x;
			iTween.MoveTo (burnCard1, pos, 0.5f);
			iTween.MoveTo (burnCard2, pos, 0.5f);
			yield return new WaitForSeconds (0.5f);
			Destroy (burnCard1);
			Destroy (burnCard2);
			
			baccarat.totalCards -= 2;
			totalCardsTextComp.text = baccarat.totalCards.ToString ();

		}

		//demo game
		if (baccarat.totalCards == baccarat.defTotalCards - 2 && dealState == 0) {
			isDemoGame = true;
			if(MenuUI.isVoice)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_demogame"));
			yield return new WaitForSeconds (1.5f);
		} else {
			isDemoGame = false;
			// Bets are settled from cardIDs before any card is shown. BetResult returns
			// playerPoint and bankerPoint to 0 for the card-by-card sums below.
			BetResult ();
		}

		// Number of cards this hand takes from the shoe: four plus one for each third card that is
		// present.
		int lastCard = 4;

		// Every card is spawned showing the hidden texture chosen by SetTexture; ChangeTexture
		// later swaps it to the face.
		p1Card = Instantiate (cardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
		SetTexture(p1Card, cardIDs[0], "p1Card");
		p2Card = Instantiate (cardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
		SetTexture(p2Card, cardIDs[1], "p2Card");
		b1Card = Instantiate (cardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
		SetTexture(b1Card, cardIDs[3], "b1Card");
		b2Card = Instantiate (cardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
		SetTexture(b2Card, cardIDs[4], "b2Card");
		if (cardIDs [2] != -1) {
			p3Card = Instantiate (cardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
			SetTexture(p3Card, cardIDs[2], "p3Card");
			lastCard++;
		}
		if (cardIDs [5] != -1) {
			b3Card = Instantiate (cardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
			SetTexture(b3Card, cardIDs[5], "b3Card");
			lastCard++;
		}

		//last card
		if (baccarat.totalCards < baccarat.finCardNum + lastCard && dealState == 0) {
			if(MenuUI.isVoice)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_lastCard"));
			GameObject redCard = Instantiate (redCardPrefab, spawnPos.transform.position, Quaternion.identity) as GameObject;
			yield return StartCoroutine (DealAndShow1 (redCard, playerCardPos1));
			yield return new WaitForSeconds(0.3f);		
			
			yield return new WaitForSeconds (2f);
			Vector3 pos = spawnPos.transform.position;
			pos.x = -pos.x;
			iTween.MoveTo (redCard, pos, 0.3f);
			yield return new WaitForSeconds (0.5f);
			Destroy (redCard);
		}
		
		SetRoomEnterPermission (true);

		CardAssets card = trumpCards.allCards [cardIDs [0]];
		//player1
		if (dealState == 0) {
			if(MenuUI.isVoice)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_player"));
			yield return StartCoroutine (DealAndShow1 (p1Card, playerCardPos1));
			yield return new WaitForSeconds (0.3f);
			
			dealState++;
		} else {
			p1Card.transform.position = playerCardPos1.position;
			if (!isSqueeze || (!IsSqueezeUser (true) && !IsSqueezeUser (false))) {
				ChangeTexture (p1Card);
				iTween.RotateTo (p1Card, new Vector3 (0f, 0f, 180f), 0f);
			}
		}
		if (!isSqueeze || (!IsSqueezeUser (true) && !IsSqueezeUser (false))) {
			tableControl.playerScore.GetComponent<Text> ().enabled = true;
		}
		// Every card shown is drawn from the real shoe with CardSetCount, and the remaining count
		// is shown.
		playerPoint += card.value;
		int p1 = card.num;
		CardSetCount (card);
		baccarat.totalCards--;
		totalCardsTextComp.text = baccarat.totalCards.ToString ();

		//banker1
		card = trumpCards.allCards [cardIDs [3]];
		if (dealState == 1) {
			if(MenuUI.isVoice)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_banker"));
			yield return new WaitForSeconds (0.3f);
			yield return StartCoroutine (DealAndShow1 (b1Card, bankerCardPos1));
			yield return new WaitForSeconds (0.3f);
			dealState++;
		} else {
			b1Card.transform.position = bankerCardPos1.position;
			if (!isSqueeze || (!IsSqueezeUser (true) && !IsSqueezeUser (false))) {
				ChangeTexture (b1Card);
				iTween.RotateTo (b1Card, new Vector3 (0f, 0f, 180f), 0f);
			}
		}
		if (!isSqueeze || (!IsSqueezeUser (true) && !IsSqueezeUser (false))) {
			tableControl.bankerScore.GetComponent<Text> ().enabled = true;
		}
		bankerPoint += card.value;
		int b1 = card.num;
		CardSetCount (card);
		baccarat.totalCards--;
		totalCardsTextComp.text = baccarat.totalCards.ToString ();
		
		//player2
		card = trumpCards.allCards [cardIDs [1]];
		if (dealState == 2) {
			if(MenuUI.isVoice)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_player"));
			yield return new WaitForSeconds (0.3f);
			yield return StartCoroutine (DealAndShow1 (p2Card, playerCardPos2));
			yield return new WaitForSeconds (0.3f);
			dealState++;
		} else {
			p2Card.transform.position = playerCardPos2.position;
			if (!isSqueeze || (!IsSqueezeUser (true) && !IsSqueezeUser (false))) {
				ChangeTexture (p2Card);
				iTween.RotateTo (p2Card, new Vector3 (0f, 0f, 180f), 0f);
			}
		}
		playerPoint += card.value;
		// A pair is equal num on the first two cards of a side; value plays no part.
		if(p1 == card.num){
			isPP = true;
		}
		CardSetCount (card);
		baccarat.totalCards--;
		totalCardsTextComp.text = baccarat.totalCards.ToString ();
		
		//banker2
		card = trumpCards.allCards [cardIDs [4]];
		if (dealState == 3) {
			if(MenuUI.isVoice)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_banker"));
			yield return new WaitForSeconds (0.3f);
			yield return StartCoroutine (DealAndShow1 (b2Card, bankerCardPos2));
			yield return new WaitForSeconds (0.3f);
			dealState++;
		} else {
			b2Card.transform.position = bankerCardPos2.position;
			if (!isSqueeze || (!IsSqueezeUser (true) && !IsSqueezeUser (false))) {
				ChangeTexture (b2Card);
				iTween.RotateTo (b2Card, new Vector3 (0f, 0f, 180f), 0f);
			}
		}
		bankerPoint += card.value;
		if(b1 == card.num){
			isBP = true;
		}
		CardSetCount (card);
		baccarat.totalCards--;
		totalCardsTextComp.text = baccarat.totalCards.ToString ();
		
		// Squeezes run player first, then banker. dealState is forced to 8 between them so that
		// the banker squeeze stages start from a known value even when there was no player
		// squeeze.
		if (isSqueeze) {
			//player squeeze
			if (IsSqueezeUser (true)) {
				yield return StartCoroutine (SqueezeShow (false, true));
			}
			
			if(dealState < 8){
				dealState = 8;
			}
			
			//banker squeeze
			if (IsSqueezeUser (false)) {
				yield return StartCoroutine (SqueezeShow (false, false));
			}
		}

		//player 3rd
		isNoThereRoom=(dealState>=12);
		if (dealState < 12) {
			dealState = 12;
		}
		// Started by name and awaited, so pair payouts and effects finish before any third card.
		yield return StartCoroutine ("JudgePair");
		
		if (playerPoint % 10 <= 5) {
			// The player draws only on 0-5 when the banker has no natural and PreDealCards chose a
			// third card.
			if (bankerPoint % 10 < 8 && cardIDs [2] != -1) {
				card = trumpCards.allCards [cardIDs [2]];
				if (dealState == 12) {
					yield return StartCoroutine (DealAndShow2 (p3Card, playerCardPos3));
					yield return new WaitForSeconds (0.3f);
					dealState++;
				} else {
					ChangeTexture (p3Card);
					iTween.MoveTo (p3Card, playerCardPos3.position, 0f);
					iTween.RotateTo (p3Card, new Vector3 (0f, 90f, 0f), 0f);
				}
				
				if (isSqueeze) {
					//player squeeze sag
					if (IsSqueezeUser (true)) {
						yield return StartCoroutine (SqueezeShow (true, true));
					} else {
						// Without a local squeezer of this side, the card is simply turned face
						// up.
						ChangeTexture (p3Card);
						iTween.RotateTo (p3Card, new Vector3 (0f, 90f, 180f), 0.5f);
						if (MenuUI.isSound)
							SoundControl.CardShowSE.PlayOneShot (SoundControl.CardShowSE.clip);
					}
				}
				playerPoint += card.value;
				p3rdCardValue = card.value;
				CardSetCount (card);
				baccarat.totalCards--;
				totalCardsTextComp.text = baccarat.totalCards.ToString ();
				playerHit3rd = true;
			} else {
				playerHit3rd = false;
			}
		} else {
			// A player two-card 8 or 9 is flagged as a natural on BaccaratControl.
			if (playerPoint % 10 == 8 || playerPoint % 10 == 9) {
				baccarat.isPlayerNatural = true;
				playerHit3rd = false;
			} else {
				playerHit3rd = false;
			}
		}

		//banker 3rd
		if (dealState < 16) {
			dealState = 16;
		}
		if (BankerHit3rd()) {
			// Subtracting the player's third card recovers the two-card total. For example, a raw
			// 14 plus a drawn 3 gives 17, and 17 - 3 = 14, so 4 < 8 and the banker may draw. A
			// two-card player natural blocks the banker's card.
			if ((playerPoint - p3rdCardValue) % 10 < 8 && cardIDs [5] != -1) {
				card = trumpCards.allCards [cardIDs [5]];
				if (dealState == 16) {
					yield return StartCoroutine (DealAndShow2 (b3Card, bankerCardPos3));
					yield return new WaitForSeconds (0.3f);
					dealState++;
				} else {
					ChangeTexture (b3Card);
					iTween.MoveTo (b3Card, bankerCardPos3.position, 0f);
					iTween.RotateTo (b3Card, new Vector3 (0f, 90f, 0f), 0f);
				}
				
				if (isSqueeze) {
					//banker squeeze sag
					if (IsSqueezeUser (false)) {
						yield return StartCoroutine (SqueezeShow (true, false));
					} else {
						ChangeTexture (b3Card);
						iTween.RotateTo (b3Card, new Vector3 (0f, 90f, 180f), 0.5f);
						if (MenuUI.isSound)
							SoundControl.CardShowSE.PlayOneShot (SoundControl.CardShowSE.clip);
					}
				}
				
				bankerPoint += card.value;
				CardSetCount (card);
				baccarat.totalCards--;
				totalCardsTextComp.text = baccarat.totalCards.ToString ();
			} else {
				yield return null;
			}
		} else {
			yield return null;
		}
		


		// Tells the other clients to open their squeezed cards after the hand finishes.
		this.gameObject.GetPhotonView ().RPC ("SqueezeOpen", PhotonTargets.Others);
		Debug.Log ("end");

		// 20 or more already on entry means the hand had finished before this run; the flag is
		// handed to BaccaratControl before dealState is pinned to 20.
		baccarat.isNoThereRoom = (dealState >= 20);
		dealState = 20;
		SetRoomEnterPermission (false);
		baccarat.isDeal = false;
	}
	
	bool IsSqueezeUser(bool isPlayer){
		// Scans all seats. The last seat flagged as this side's squeezer wins: its index is
		// recorded, and the result is whether that seat has a positive bet on that side.
		bool use = false;
		for (int i=0; i<baccarat.userScripts.Length; i++) {
			if(baccarat.userScripts[i] != null){
				if (isPlayer && baccarat.userScripts [i].isPlayerSqueezer) {
					use = (baccarat.userScripts [i].betTable ["Player"] > 0);
					playerSqueezeID = i;
				}
				if (!isPlayer && baccarat.userScripts [i].isBankerSqueezer) {
					use = (baccarat.userScripts [i].betTable ["Banker"] > 0);
					bankerSqueezeID = i;
				}
			}
		}
		
		return use;
	}
	
	/// <summary>
	/// Runs one squeeze: the two opening cards of a side when is3rd is false, otherwise that side's
	/// third card. squeezeID 0 means the local user runs the squeeze; any other id animates cards
	/// for a remote seat. Each stage compares dealState with its own value. It animates and
	/// increments the first time, and otherwise snaps to the end position.
	/// </summary>
	IEnumerator SqueezeShow(bool is3rd, bool isPlayer)
	{
		SetRoomEnterPermission (false);
		int squeezeID = 0;
		if (!is3rd) {
			if(isPlayer){
				temp1card = p1Card;
				temp2card = p2Card;
				tempPos1 = playerCardPos1;
				tempPos2 = playerCardPos2;
				squeezeID = playerSqueezeID;
				// When only the local user squeezes the player side, the banker cards are flagged
				// isDealer on their CardTap (and the reverse in the banker branch).
				if(bankerSqueezeID == -1 && squeezeID == 0){
					b1Card.GetComponent<CardTap>().isDealer=true;
					b2Card.GetComponent<CardTap>().isDealer=true;
				}
			}else{
				temp1card = b1Card;
				temp2card = b2Card;
				tempPos1 = bankerCardPos1;
				tempPos2 = bankerCardPos2;
				squeezeID = bankerSqueezeID;
				if(playerSqueezeID == -1 && squeezeID == 0){
					p1Card.GetComponent<CardTap>().isDealer=true;
					p2Card.GetComponent<CardTap>().isDealer=true;
				}
			}
			
			// squeezeID comes from IsSqueezeUser, which set it to a valid seat, because this
			// routine is only started after that check returns true.
			squeezeCardPos.position = netController.squeezeCardPosition [squeezeID];
			Vector3 card1SqPos = squeezeCardPos.position;
			// The two cards sit 0.4 units either side of the squeeze point.
			card1SqPos.x = card1SqPos.x - 0.4f;
			Vector3 card2SqPos = squeezeCardPos.position;
			card2SqPos.x = card2SqPos.x + 0.4f;
			temp1card.transform.parent = squeezeCardPos;
			temp2card.transform.parent = squeezeCardPos;
			// Only the local squeezer's cards are marked as its own, which CardTap can read.
			if(squeezeID == 0){
				temp1card.GetComponent<CardTap>().isMine=true;
				temp2card.GetComponent<CardTap>().isMine=true;
			}
			
			// Player stage 4 and banker stage 8 are the first arrival: the cards glide over and
			// the stage advances to 5 or 9.
			if ((isPlayer && dealState == 4) || (!isPlayer && dealState == 8)) {
				yield return new WaitForSeconds (1f);
				if(baccarat.userScripts[squeezeID].isSqueezeParam || squeezeID != 0){
					iTween.MoveTo (temp1card, card1SqPos, 0.5f);
					iTween.MoveTo (temp2card, card2SqPos, 0.5f);
				}
				yield return new WaitForSeconds (0.5f);
				dealState++;
			}
			// Repeats the move instantly, so a run that skipped the animated branch still ends at
			// the same place.
			if(baccarat.userScripts[squeezeID].isSqueezeParam || squeezeID != 0){
				iTween.MoveTo (temp1card, card1SqPos, 0f);
				iTween.MoveTo (temp2card, card2SqPos, 0f);
			}
			// In horizontal mode each card is turned 90° on y and marked as no longer standing.
			if(baccarat.userScripts[squeezeID].isSqueezeDirectionHorizontal){
				if(baccarat.userScripts[squeezeID].isSqueezeParam || squeezeID != 0){
					iTween.RotateAdd (temp1card, new Vector3 (0f, 90f, 0f), 0.3f);
					iTween.RotateAdd (temp2card, new Vector3 (0f, 90f, 0f), 0.3f);
					temp1card.GetComponent<CardTap>().isStand = false;
					temp2card.GetComponent<CardTap>().isStand = false;
				}
			}
			
			GameObject slide1card=null;
			GameObject slide2card=null;
			// In Anime mode, only the local squeezer gets active colliders and raised squeeze
			// flags; CardTap isUse is set for any seat.
			if(SqueezeTypeController.settingType == SqueezeType.Anime){
				if(squeezeID == 0){
					temp1card.collider.enabled = true;
					temp2card.collider.enabled = true;
					isSqueezeDo1 = true;
					isSqueezeDo2 = true;
				}

				temp1card.GetComponent<CardTap>().isUse = true;
				temp2card.GetComponent<CardTap>().isUse = true;
			}
			
			if(SqueezeTypeController.settingType == SqueezeType.Slide){
				// Slide mode adds two extra cards as the touch surfaces in front of the real
				// cards. Their names carry the side, and the reveal step below reads them back.
				slide1card = Instantiate(cardPrefab, Vector3.one*3f, Quaternion.identity) as GameObject;
				slide2card = Instantiate(cardPrefab, Vector3.one*3f, Quaternion.identity) as GameObject;
				slide1card.name = "slide1_"+isPlayer;
				slide2card.name = "slide2_"+isPlayer;
				slide1card.transform.parent = squeezeCardPos;
				slide2card.transform.parent = squeezeCardPos;
				slide1card.transform.localPosition = new Vector3(-0.4f, 0.06f, -0.025f);
				slide2card.transform.localPosition = new Vector3(0.4f, 0.06f, -0.025f);
				if(squeezeID == 0){
					slide1card.collider.enabled = true;
					slide2card.collider.enabled = true;
				}

				slide1card.GetComponent<CardTap>().isUse = true;
				slide2card.GetComponent<CardTap>().isUse = true;
				yield return new WaitForSeconds(0.2f);
				// The real cards are flipped to z 180 under the slide cards once those are in
				// place.
				temp1card.transform.eulerAngles = new Vector3(0f, 0f, 180f);
				temp2card.transform.eulerAngles = new Vector3(0f, 0f, 180f);
				isSqueezeDo1 = true;
				isSqueezeDo2 = true;
			}
			
			//use squeeze setting
			if(baccarat.userScripts[squeezeID].isSqueezeParam){
				baccarat.SqueezeOpenTimer.GetComponent<Image>().fillAmount = 1;
				if(squeezeID == 0){
					SqueezeCanvas.GetComponent<Canvas>().enabled = true;
					if(MenuUI.isSound){
						baccarat.StartCoroutine("TimerSound");
					}
				}
			}
			
			SetRoomEnterPermission (true);
			// SHOW hands control to whatever drives the squeeze; the wait loop below ends only
			// when something else sets state back to DEAL.
			baccarat.state = BaccaratControl.GameState.SHOW;
			
			//use squeeze setting
			if (baccarat.state == BaccaratControl.GameState.SHOW) {
				// Blocks only on the first pass (stage 5 or 9) and only when the squeezing seat's
				// isSqueezeParam is on; otherwise it continues at once.
				if ((isPlayer && dealState == 5) || (!isPlayer && dealState == 9)) {
					if(baccarat.userScripts[squeezeID].isSqueezeParam){
						while (true) {
							yield return new WaitForSeconds(0.1f);
							if (baccarat.state == BaccaratControl.GameState.DEAL) {
								break;
							}
						}
					}
				}
			}
			SetRoomEnterPermission (false);
			
			// Closes the squeeze: input is disabled, CardTap motion is cleared, the canvas is
			// hidden and the timer sound is stopped.
			baccarat.state = BaccaratControl.GameState.DEAL;
			//set out from deck
			temp1card.collider.enabled = false;
			temp2card.collider.enabled = false;
			temp1card.GetComponent<CardTap>().MotionClear();
			temp2card.GetComponent<CardTap>().MotionClear();
			SqueezeCanvas.GetComponent<Canvas>().enabled = false;
			baccarat.StopCoroutine("TimerSound");
			// Waits about one frame before reading the slide card names.
			yield return new WaitForSeconds(Time.deltaTime);
			if(SqueezeTypeController.settingType == SqueezeType.Slide){
				if(slide1card != null && slide1card.name == "slide1_True"){
					ChangeTexture (p1Card);
				}
				if(slide1card != null && slide1card.name == "slide1_False"){
					ChangeTexture (b1Card);
				}
				if(slide2card != null && slide2card.name == "slide2_True"){
					ChangeTexture (p2Card);
				}
				if(slide2card != null && slide2card.name == "slide2_False"){
					ChangeTexture (b2Card);
				}
				Destroy(slide1card);
				Destroy(slide2card);
			}
			
			if ((isPlayer && dealState == 5) || (!isPlayer && dealState == 9)) {
				dealState++;
			}
			//--- card up ---
			if(SqueezeTypeController.settingType == SqueezeType.Anime){
				if (!temp1card.GetComponent<CardTap>().isFace) {
					ChangeTexture (temp1card);
					iTween.RotateAdd(temp1card, new Vector3 (0f, 0f, 180f), 0f);
				}
				if (!temp2card.GetComponent<CardTap>().isFace) {
					ChangeTexture (temp2card);
					iTween.RotateAdd(temp2card, new Vector3 (0f, 0f, 180f), 0f);
				}
			}
			
			if(slide1card != null && slide1card.name == "slide1_True"){
				ChangeTexture (p1Card);
			}
			if(slide1card != null && slide1card.name == "slide1_False"){
				ChangeTexture (b1Card);
			}
			if(slide2card != null && slide2card.name == "slide2_True"){
				ChangeTexture (p2Card);
			}
			if(slide2card != null && slide2card.name == "slide2_False"){
				ChangeTexture (b2Card);
			}
			// Stage 6 or 10: the cards return to their table spots. A card not yet face up is
			// rotated to z 180, and the stage advances to 7 or 11.
			if ((isPlayer && dealState == 6) || (!isPlayer && dealState == 10)) {
				iTween.MoveTo (temp1card, tempPos1.position, 0.5f);
				iTween.MoveTo (temp2card, tempPos2.position, 0.5f);
				float[] rotZ = new float[4];
				if (!temp1card.GetComponent<CardTap>().isFace) {
					rotZ [0] = 180f;
				}
				if (!temp2card.GetComponent<CardTap>().isFace) {
					rotZ [1] = 180f;
				}
				iTween.RotateTo (temp1card, new Vector3 (0f, 0f, rotZ [0]), 0.5f);
				iTween.RotateTo (temp2card, new Vector3 (0f, 0f, rotZ [1]), 0.5f);
				yield return new WaitForSeconds (0.5f);
				dealState++;
			}
			iTween.MoveTo (temp1card, tempPos1.position, 0f);
			iTween.MoveTo (temp2card, tempPos2.position, 0f);
			float[] rotZ2 = new float[4];
			if (!temp1card.GetComponent<CardTap>().isFace) {
				rotZ2 [0] = 180f;
			}
			if (!temp2card.GetComponent<CardTap>().isFace) {
				rotZ2 [1] = 180f;
			}
			
			iTween.RotateTo (temp1card, new Vector3 (0f, 0f, rotZ2 [0]), 0f);
			iTween.RotateTo (temp2card, new Vector3 (0f, 0f, rotZ2 [1]), 0f);
			
			// Unparented so that later moves of squeezeCardPos no longer carry these cards.
			temp1card.transform.parent = null;
			temp2card.transform.parent = null;

			tableControl.playerScore.GetComponent<Text> ().enabled = true;
			if(!isPlayer){
				tableControl.bankerScore.GetComponent<Text> ().enabled = true;
			}
			// Stage 7 or 11 reveals all four opening cards and sends SqueezeOpen to the others.
			// After a player squeeze this happens only when nobody squeezes the banker; after a
			// banker squeeze it always happens.
			if ((isPlayer && dealState == 7) || (!isPlayer && dealState == 11)) {
				if ((isPlayer && !IsSqueezeUser (false)) || !isPlayer) {
					ChangeTexture (p1Card);
					ChangeTexture (p2Card);
					ChangeTexture (b1Card);
					ChangeTexture (b2Card);
					float[] rotZ = new float[4];
					if (!p1Card.GetComponent<CardTap>().isFace) {
						rotZ [0] = 180f;
					}
					if (!p2Card.GetComponent<CardTap>().isFace) {
						rotZ [1] = 180f;
					}
					if (!b1Card.GetComponent<CardTap>().isFace) {
						rotZ [2] = 180f;
					}
					if (!b2Card.GetComponent<CardTap>().isFace) {
						rotZ [3] = 180f;
					}
					iTween.RotateTo (p1Card, new Vector3 (0f, 0f, rotZ [0]), 0.5f);
					iTween.RotateTo (p2Card, new Vector3 (0f, 0f, rotZ [1]), 0.5f);
					iTween.RotateTo (b1Card, new Vector3 (0f, 0f, rotZ [2]), 0.5f);
					iTween.RotateTo (b2Card, new Vector3 (0f, 0f, rotZ [3]), 0.5f);
					if (MenuUI.isSound)
						SoundControl.CardShowSE.PlayOneShot (SoundControl.CardShowSE.clip);
					tableControl.bankerScore.GetComponent<Text> ().enabled = true;
				}
				yield return new WaitForSeconds (0.5f);
				this.gameObject.GetPhotonView ().RPC ("SqueezeOpen", PhotonTargets.Others);
			}
			if ((isPlayer && !IsSqueezeUser (false)) || !isPlayer) {
				ChangeTexture (p1Card);
				ChangeTexture (p2Card);
				ChangeTexture (b1Card);
				ChangeTexture (b2Card);
				float[] rotZ = new float[4];
				if (!p1Card.GetComponent<CardTap>().isFace) {
					rotZ [0] = 180f;
				}
				if (!p2Card.GetComponent<CardTap>().isFace) {
					rotZ [1] = 180f;
				}
				if (!b1Card.GetComponent<CardTap>().isFace) {
					rotZ [2] = 180f;
				}
				if (!b2Card.GetComponent<CardTap>().isFace) {
					rotZ [3] = 180f;
				}
				iTween.RotateTo (p1Card, new Vector3 (0f, 0f, rotZ [0]), 0f);
				iTween.RotateTo (p2Card, new Vector3 (0f, 0f, rotZ [1]), 0f);
				iTween.RotateTo (b1Card, new Vector3 (0f, 0f, rotZ [2]), 0f);
				iTween.RotateTo (b2Card, new Vector3 (0f, 0f, rotZ [3]), 0f);
				tableControl.bankerScore.GetComponent<Text> ().enabled = true;
			}
		} else {
			if(isPlayer){
				temp3card = p3Card;
				tempPos3 = playerCardPos3;
				squeezeID = playerSqueezeID;
			}else{
				temp3card = b3Card;
				tempPos3 = bankerCardPos3;
				squeezeID = bankerSqueezeID;
			}
			squeezeCardPos.position = netController.squeezeCardPosition [squeezeID];
			temp3card.transform.parent = squeezeCardPos;
			// Third cards start lying flat. isStand turns true only when the card is stood up for
			// vertical squeezing.
			temp3card.GetComponent<CardTap>().isStand = false;
			
			// Stage 13 (player) or 17 (banker) is the first arrival: the card moves to the squeeze
			// point and the stage advances.
			if ((isPlayer && dealState == 13) || (!isPlayer && dealState == 17)) {
				yield return new WaitForSeconds (1f);
				if(baccarat.userScripts[squeezeID].isSqueezeParam || squeezeID != 0){
					iTween.MoveTo (temp3card, squeezeCardPos.position, 0.5f);
					if(!baccarat.userScripts[squeezeID].isSqueezeDirectionHorizontal){
						if(baccarat.userScripts[squeezeID].isSqueezeParam || squeezeID != 0){
							iTween.RotateTo (temp3card, new Vector3 (0f, 0f, 0f), 0.5f);
							temp3card.GetComponent<CardTap>().isStand = true;
						}
					}
				}
				yield return new WaitForSeconds (0.5f);
				dealState++;
			}else{
				if(baccarat.userScripts[squeezeID].isSqueezeParam || squeezeID != 0){
					iTween.MoveTo (temp3card, squeezeCardPos.position, 0f);
				}
				if(!baccarat.userScripts[squeezeID].isSqueezeDirectionHorizontal){
					if(baccarat.userScripts[squeezeID].isSqueezeParam || squeezeID != 0){
						iTween.RotateTo (temp3card, new Vector3 (0f, 0f, 0f), 0.3f);
						temp3card.GetComponent<CardTap>().isStand = true;
					}
				}else{
					temp3card.GetComponent<CardTap>().isStand = false;
				}
			}
			
			if(squeezeID == 0){
				temp3card.GetComponent<CardTap>().isMine=true;
			}
			
			GameObject slide1card=null;
			// A single card is squeezed, so only the first squeeze flag is raised.
			if(SqueezeTypeController.settingType == SqueezeType.Anime && squeezeID==0){
				temp3card.collider.enabled = true;
				temp3card.GetComponent<CardTap>().isUse=true;
				isSqueezeDo1 = true;
				isSqueezeDo2 = false;
			}
			
			if(SqueezeTypeController.settingType == SqueezeType.Slide){
				// One slide card stands over the centre of the squeeze point.
				slide1card = Instantiate(cardPrefab, Vector3.one*3f, Quaternion.identity) as GameObject;
				slide1card.name = "side3_"+isPlayer;
				slide1card.transform.parent = squeezeCardPos;
				slide1card.transform.localPosition = new Vector3(0f, 0.06f, -0.025f);
				if(squeezeID == 0){
					slide1card.collider.enabled = true;
					slide1card.GetComponent<CardTap>().isUse = true;
				}
				yield return new WaitForSeconds(0.2f);
				temp3card.transform.eulerAngles = new Vector3(0f, 0f, 180f);
				isSqueezeDo1 = true;
				isSqueezeDo2 = false;
			}
			//use squeeze setting
			if(baccarat.userScripts[squeezeID].isSqueezeParam){
				baccarat.SqueezeOpenTimer.GetComponent<Image>().fillAmount = 1;
				if(squeezeID == 0){
					SqueezeCanvas.GetComponent<Canvas>().enabled = true;
					if(MenuUI.isSound){
						baccarat.StartCoroutine("TimerSound");
					}
				}
			}
			
			SetRoomEnterPermission (true);
			baccarat.state = BaccaratControl.GameState.SHOW;
			
			//use squeeze setting
			if (baccarat.state == BaccaratControl.GameState.SHOW) {
				// Waits at stage 14 or 18, as the two-card branch does at 5 or 9.
				if ((isPlayer && dealState == 14) || (!isPlayer && dealState == 18)) {
					if(baccarat.userScripts[squeezeID].isSqueezeParam){
						while (true) {
							yield return new WaitForSeconds(0.1f);
							if (baccarat.state == BaccaratControl.GameState.DEAL) {
								break;
							}
						}
					}
				}
			}
			SetRoomEnterPermission (false);
			
			baccarat.state = BaccaratControl.GameState.DEAL;
			//set out from deck
			temp3card.collider.enabled = false;
			temp3card.GetComponent<CardTap>().MotionClear();
			// Cleared when a third-card squeeze closes.
			isCardTransformSync = false;
			SqueezeCanvas.GetComponent<Canvas>().enabled = false;
			baccarat.StopCoroutine("TimerSound");
			if(SqueezeTypeController.settingType == SqueezeType.Slide){
				if(slide1card != null && slide1card.name == "slide3_True"){
					ChangeTexture (p3Card);
				}
				if(slide1card != null && slide1card.name == "slide3_False"){
					ChangeTexture (b3Card);
				}
				Destroy(slide1card);
			}
			
			// The side's third card always leaves with its face texture, whatever the squeeze
			// left.
			if(isPlayer){
				ChangeTexture (p3Card);
			}else{
				ChangeTexture (b3Card);
			}
			// Stage 14 or 18: a card still face down is flipped (upright or sideways, matching
			// isStand) and the stage advances to 15 or 19.
			if ((isPlayer && dealState == 14) || (!isPlayer && dealState == 18)) {
				if (!temp3card.GetComponent<CardTap>().isFace) {
					if (temp3card.GetComponent<CardTap>().isStand) {
						iTween.RotateTo (temp3card, new Vector3 (0f, 0f, 180f), 0.5f);
					} else {
						iTween.RotateTo (temp3card, new Vector3 (0f, 90f, 180f), 0.5f);
					}
					if (MenuUI.isSound)
						SoundControl.CardShowSE.PlayOneShot (SoundControl.CardShowSE.clip);
					yield return new WaitForSeconds (0.5f);
				}
				dealState++;
			}
			if (!temp3card.GetComponent<CardTap>().isFace) {
				if (temp3card.GetComponent<CardTap>().isStand) {
					iTween.RotateTo (temp3card, new Vector3 (0f, 0f, 180f), 0f);
				} else {
					iTween.RotateTo (temp3card, new Vector3 (0f, 90f, 180f), 0f);
				}
			}
			// Stage 15 or 19 sends the card back to its table spot, lying sideways, and tells the
			// other clients to open.
			if ((isPlayer && dealState == 15) || (!isPlayer && dealState == 19)) {
				iTween.MoveTo (temp3card, tempPos3.position, 0.5f);
				iTween.RotateTo (temp3card, new Vector3 (0f, 90f, temp3card.transform.eulerAngles.z), 0.5f);
				yield return new WaitForSeconds (0.3f);
				this.gameObject.GetPhotonView ().RPC ("SqueezeOpen", PhotonTargets.Others);
			}
			
			iTween.RotateTo (temp3card, new Vector3 (0f, 90f, temp3card.transform.eulerAngles.z), 0f);
			temp3card.transform.parent = null;
		}
		
		SetRoomEnterPermission (true);
	}
	
	IEnumerator JudgePair() {
		// Pays 11 times the PP stake into holdMoney, only for the local user; other seats with a
		// PP bet only play the win effect.
		if (isPP) {
			if(MenuUI.isVoice && !isNoThereRoom)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_playerPair"));
			yield return new WaitForSeconds(1.5f);
			baccarat.gameResult.playerPair = true;
			if (MenuUI.isSound && !isNoThereRoom) {
				SoundControl.PairSE.PlayOneShot (SoundControl.PairSE.clip);
			}
			GameObject.Find ("PP_tex").GetComponent<Text> ().enabled = true;
			for (int i=0; i<baccarat.userScripts.Length; i++) {
				if (baccarat.userScripts [i] != null) {
					if(baccarat.userScripts [i].betTable ["PP"] > 0){
						if (i == 0) {
							myPlayer.holdMoney += myPlayer.betTable ["PP"] * 11;
							if (MenuUI.isSound && !isNoThereRoom)
								SoundControl.GetMoneySE.PlayOneShot (SoundControl.GetMoneySE.clip);
							isPPWin = true;
						}
						// Each winning seat's effect runs for 2 seconds, one seat after another,
						// so the wait grows with the number of winners.
						if(!isNoThereRoom){
							baccarat.userScripts [i].winEffect.GetComponent<WinEffect> ().LightWinEffect ();
							baccarat.userScripts [i].winEffect.GetComponent<WinEffect> ().MoveWinEffect ();
							yield return new WaitForSeconds(2f);
							baccarat.userScripts [i].winEffect.GetComponent<WinEffect> ().EndLightWinEffect ();
							baccarat.userScripts [i].winEffect.GetComponent<WinEffect> ().EndWinEffect ();
						}
					}
				}
			}
		}else{
			baccarat.gameResult.playerPair = false;
		}
		
		if (isBP) {
			if(MenuUI.isVoice && !isNoThereRoom)
				baccarat.voiceSource.PlayOneShot(LanguageController.ReadAudioClip ("voice_bankerPair"));
			yield return new WaitForSeconds (1.5f);
			baccarat.gameResult.bankerPair = true;
			if (MenuUI.isSound && !isNoThereRoom) {
				SoundControl.PairSE.PlayOneShot (SoundControl.PairSE.clip);
			}
			GameObject.Find ("BP_tex").GetComponent<Text> ().enabled = true;
			for (int i=0; i<baccarat.userScripts.Length; i++) {
				if (baccarat.userScripts [i] != null) {
					if(baccarat.userScripts [i].betTable ["BP"] > 0){
						if (i == 0) {
							myPlayer.holdMoney += myPlayer.betTable ["BP"] * 11;
							if (MenuUI.isSound && !isNoThereRoom)
								SoundControl.GetMoneySE.PlayOneShot (SoundControl.GetMoneySE.clip);
							isBPWin = true;
						}
						if(!isNoThereRoom){
							baccarat.userScripts [i].winEffect.GetComponent<WinEffect> ().LightWinEffect ();
							baccarat.userScripts [i].winEffect.GetComponent<WinEffect> ().MoveWinEffect ();
							yield return new WaitForSeconds(2f);
							baccarat.userScripts [i].winEffect.GetComponent<WinEffect> ().EndLightWinEffect ();
							baccarat.userScripts [i].winEffect.GetComponent<WinEffect> ().EndWinEffect ();
						}
					}
				}
			}
		}else{
			baccarat.gameResult.bankerPair = false;
		}

		// Pair bets last one hand: the local stakes are cleared and the coin stacks are redrawn
		// from the now-zero amounts.
		myPlayer.betTable ["PP"] = 0;
		tableControl.StackCoins (GameObject.FindWithTag ("PP"), myPlayer.betTable ["PP"]);
		myPlayer.betTable ["BP"] = 0;
		tableControl.StackCoins (GameObject.FindWithTag ("BP"), myPlayer.betTable ["BP"]);

		if (!isNoThereRoom) {
			yield return new WaitForSeconds (1f);
		}
		
		// The PP and BP labels stay on for the wait above, then are hidden.
		if (isPP) {	
			GameObject.Find ("PP_tex").GetComponent<Text> ().enabled = false;
		}
		if (isBP) {
			GameObject.Find ("BP_tex").GetComponent<Text> ().enabled = false;
		}
	}
	
	/// <summary>
	/// Takes one copy of a card out of the real shoe. When the last copy goes, the card leaves
	/// allCardsTemp and can no longer be picked. A count of zero or less changes nothing.
	/// </summary>
	void CardSetCount(CardAssets card){
		if (card.sets > 1) {
			card.sets--;
		} else if (card.sets == 1) {
			card.sets--;
			allCardsTemp.Remove(card);
		}
	}
	
	/// <summary>
	/// Same counting as CardSetCount, but removals apply to the given scratch list.
	/// </summary>
	void PreCardSetCount(List<CardAssets> list, CardAssets card){
		if (card.sets > 1) {
			card.sets--;
		} else if (card.sets == 1) {
			card.sets--;
			list.Remove(card);
		}
	}
	
	CardAssets SelectCard(List<CardAssets> cards, int count) {
		// The integer overload of Random.Range excludes its upper bound, so the index is 0 to
		// count-1; an empty list makes the lookup fail.
		int rand = Random.Range (0, count);
		return cards [rand];
	}
	
	/// <summary>
	/// Returns the card that makes (value + firstVal) % 10 largest, with ties going to the later
	/// card. For example, firstVal 3 with values 2, 6 and 9 scores 5, 9 and 2, so the 6 is
	/// returned.
	/// </summary>
	CardAssets FindMaxCard(List<CardAssets> cards, int firstVal) {
		CardAssets maxCard = cards [0];
		
		for(int i=0; i<cards.Count; i++){
			if(((cards[i].value+firstVal)%10) >= ((maxCard.value+firstVal)%10)){
				maxCard = cards[i];
			}
		}
		
		return maxCard;
	}
	
	/// <summary>
	/// Mirror of FindMaxCard: returns the card with the smallest resulting total, ties to the later
	/// card. An empty list fails on cards[0].
	/// </summary>
	CardAssets FindMinCard(List<CardAssets> cards, int firstVal) {
		CardAssets minCard = cards [0];
		
		for(int i=0; i<cards.Count; i++){
			if(((cards[i].value+firstVal)%10) <= ((minCard.value+firstVal)%10)){
				minCard = cards[i];
			}
		}
		
		return minCard;
	}

	/// <summary>
	/// Moves an opening card to its spot and plays the put sound after 0.3 s. It shows the face
	/// only when no one squeezes either side.
	/// </summary>
	IEnumerator DealAndShow1(GameObject card, Transform cardPos) {
		iTween.MoveTo (card.gameObject, cardPos.position, 0.5f);
		yield return new WaitForSeconds(0.3f);
		if (MenuUI.isSound)
			SoundControl.CardPutSE.PlayOneShot (SoundControl.CardPutSE.clip);
		if (!isSqueeze || (!IsSqueezeUser (true) && !IsSqueezeUser (false))) {
			ChangeTexture (card);
			yield return new WaitForSeconds(0.3f);
			iTween.RotateTo (card.gameObject, new Vector3 (0f, 0f, 180f), 0.5f);
			if (MenuUI.isSound)
				SoundControl.CardShowSE.PlayOneShot (SoundControl.CardShowSE.clip);
		}
	}

	/// <summary>
	/// Third-card version: the card travels sideways (y 90). When it is revealed it ends at y 90, z
	/// 180.
	/// </summary>
	IEnumerator DealAndShow2(GameObject card, Transform cardPos) {
		iTween.MoveTo (card.gameObject, cardPos.position, 0.5f);
		iTween.RotateTo (card.gameObject, new Vector3(0f, 90f, 0f), 0.5f);
		yield return new WaitForSeconds(0.3f);
		if (MenuUI.isSound)
			SoundControl.CardPutSE.PlayOneShot (SoundControl.CardPutSE.clip);
		if (!isSqueeze || (!IsSqueezeUser (true) && !IsSqueezeUser (false))) {
			yield return new WaitForSeconds(0.3f);
			ChangeTexture(card.gameObject);
			iTween.RotateTo (card.gameObject, new Vector3(0f, 90f, 180f), 0.5f);
			if (MenuUI.isSound)
				SoundControl.CardShowSE.PlayOneShot (SoundControl.CardShowSE.clip);
		}
	}
	
	/// <summary>
	/// Banker drawing rule on the banker total modulo 10. 0-2 always draws. 3 draws unless the
	/// player's third card is 8. 4 draws on a player third card of 2-7, 5 on 4-7, 6 on 6-7. 3 to 5
	/// draw when the player stood, 6 stands then, and 7 stands.
	/// </summary>
	bool BankerHit3rd(){
		if (bankerPoint % 10 <= 2) {
			return true;
		}
		if (bankerPoint % 10 == 3) {
			if (!playerHit3rd)
				return true;
			if (p3rdCardValue != 8)
				return true;
			return false;
		}
		if (bankerPoint % 10 == 4) {
			if (!playerHit3rd)
				return true;
			if (p3rdCardValue >= 2 && p3rdCardValue <= 7)
				return true;
			return false;
		}
		if (bankerPoint % 10 == 5) {
			if (!playerHit3rd)
				return true;
			if (p3rdCardValue >= 4 && p3rdCardValue <= 7)
				return true;
			return false;
		}
		if (bankerPoint % 10 == 6) {
			if (!playerHit3rd)
				return false;
			if (p3rdCardValue == 6 || p3rdCardValue == 7)
				return true;
			return false;
		}
		if (bankerPoint % 10 == 7) {
			return false;
		}
		// Reached only for totals 8 and 9, which are marked as a banker natural as a side effect.
		baccarat.isBankerNatural = true;
		return false;
	}
	
	#region Network Game
	//timer for booting error dialog
	public IEnumerator WaitTimer(int nextState) {
		// Raises the deal-phase flag on every client together with the current dealState.
		netController.StartMasterDealCheckTimer ();
		myPlayer.photonView.RPC ("SetIsDealPhaseFlag", PhotonTargets.All, new object[]{ true, dealState });
		
		float timer = 0;
		// Waits until dealState reaches nextState or the room drops to one player. Timing advances
		// by frame time, so the limit is about 10 seconds.
		while (dealState < nextState && PhotonNetwork.room.playerCount > 1 ) {
			if (timer >= 0)
				timer += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
			// The error dialog opens once; timer becomes -1, which stops it from counting.
			if (timer > 10 && !SystemControl.showingDialog) {
				SystemControl.ShowErrorDialog (LanguageController.Read ("ERROR_GAME_STOP"));
				timer = -1;
			}
			// After the dialog closes, the user is moved to room "0" and the lobby scene loads.
			if (timer == -1 && !SystemControl.showingDialog) {
				DBuser.ChangeRoom (null,"0");
				Application.LoadLevel ("C_Lobby");
				break;
			}
		}
	}
	
	private void SetTexture(GameObject obj, int num, string varName){
		// Material slot 1 holds the card picture. The hidden texture is loaded under the same
		// image name from the trump_hide folder, so ChangeTexture can later find the face by that
		// name.
		obj.renderer.materials[1].mainTexture = Resources.Load ("Textures/trump/trump_hide/" + trumpCards.allCards [num].image.name) as Texture;
		obj.renderer.enabled = true;
		obj.name = varName;
	}
	
	private void ChangeTexture(GameObject obj){
		// Loads the texture of the same name from the parent folder. This only changes the card if
		// that folder has a texture with this name, and a failed load leaves the slot null.
		obj.renderer.materials[1].mainTexture = Resources.Load("Textures/trump/" + obj.renderer.materials[1].mainTexture.name) as Texture;
	}
	
	//change room enter permission for all player
	public static void SetRoomEnterPermission(bool isEnterOK)
	{
		isEnterOK = true;
		//master client only 
		if (PhotonNetwork.isMasterClient) {
			// Only the master client writes the "enter" room custom property; on other clients the
			// call does nothing.
			string perm = (!isEnterOK ? "0" : "1");
			
			//update it
			ExitGames.Client.Photon.Hashtable roomEnterPermData = new ExitGames.Client.Photon.Hashtable(){ { "enter", perm } };
			PhotonNetwork.room.SetCustomProperties(roomEnterPermData);
		}
	}
	#endregion

	/// <summary>
	/// Settles the local user's bets for the whole hand from cardIDs alone, before any card is
	/// shown. It uses the same third-card rules as DealCards.
	/// </summary>
	void BetResult(){
		bool isWin=false;
		long payOff = 0;
		long bet = 0;
		string selectedBet="";
		
		playerPoint += trumpCards.allCards[cardIDs[0]].value;
		playerPoint += trumpCards.allCards[cardIDs[1]].value;
		
		bankerPoint += trumpCards.allCards[cardIDs[3]].value;
		bankerPoint += trumpCards.allCards[cardIDs[4]].value;
		
		//player3D
		playerHit3rd = (playerPoint % 10 <= 5 && bankerPoint % 10 < 8 && cardIDs[2] != -1);
		if (playerHit3rd) {
			playerPoint += trumpCards.allCards[cardIDs[2]].value;
			p3rdCardValue = trumpCards.allCards[cardIDs[2]].value;
		}
		
		//banker3D
		if (BankerHit3rd()) {
			if ((playerPoint - p3rdCardValue) % 10 < 8 && cardIDs[5] != -1) {
				bankerPoint += trumpCards.allCards[cardIDs[5]].value;
			}
		}
		
		//check pair
		if (trumpCards.allCards [cardIDs [0]].num == trumpCards.allCards [cardIDs [1]].num) {
			baccarat.nowTurnMoney += myPlayer.betTable ["PP"] * 11;
		}
		if (trumpCards.allCards [cardIDs [3]].num == trumpCards.allCards [cardIDs [4]].num) {
			baccarat.nowTurnMoney += myPlayer.betTable ["BP"] * 11;
		}
		
		// Only the winning outcome's stake is looked up; any stake on a losing outcome is not
		// returned.
		if (playerPoint % 10 > bankerPoint % 10) {
			selectedBet = "Player";
		} else if (playerPoint % 10 < bankerPoint % 10) {
			selectedBet = "Banker";
		} else {
			selectedBet = "TIE";
		}
		bet = baccarat.userScripts [0].betTable [selectedBet];
		isWin = (bet > 0);
		
		if (isWin) {
			payOff = 0;
			if (selectedBet == "Player") {
				// Player pays the stake back plus even money: a bet of 100 returns 200.
				payOff = bet * 2;
			} else if (selectedBet == "Banker") {
				// Under the banker-6 rule, a banker win on 6 returns 150 for a bet of 100, and
				// other banker wins return 200.
				if(BaccaratControl.isBanker6Rule){
					Debug.Log("バンカー6ルールです");
					if(bankerPoint % 10 == 6){
						Debug.Log("バンカーが6で勝ったので配当は半分");
						payOff=(bet+System.Convert.ToInt64(bet*0.5));
					}else{
						Debug.Log("バンカーが6以外で勝ったので配当は倍");
						payOff=bet*2;
					}
				}else{
					// Commission payout: a bet of 100 returns 100 + Convert.ToInt64(95.0) = 195.
					// Convert.ToInt64 rounds to the nearest integer, with halves going to the even
					// number.
					payOff = bet + System.Convert.ToInt64(bet * 0.95);
				}
			} else if (selectedBet == "TIE") {
				// A winning tie bet returns eight times the stake.
				payOff = bet * 8;
				
			}
		}
		
		// On a tie, Player and Banker stakes are returned as well.
		if (selectedBet == "TIE") {
			if (baccarat.userScripts [0].betTable ["Player"] > 0) {
				payOff += baccarat.userScripts [0].betTable ["Player"];
			}
			if (baccarat.userScripts [0].betTable ["Banker"] > 0) {
				payOff += baccarat.userScripts [0].betTable ["Banker"];
			}
		}
		
		baccarat.nowTurnMoney += payOff;
		
		// Credits the hand's total once. The id is the room number with the game count appended.
		DBuser.AddChips (null, baccarat.nowTurnMoney, true, DBgameRoom.roomNo.ToString () + baccarat.gameCount);
		
		LogToJson.writeGameLog (DBgameRoom.roomNo.ToString (), true, isWin, baccarat.nowTurnMoney);
		
		// Cleared so that DealCards can sum the points again card by card.
		playerPoint = 0;
		bankerPoint = 0;
		p3rdCardValue = 0;
	}
}

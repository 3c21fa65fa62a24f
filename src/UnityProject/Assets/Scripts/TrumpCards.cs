/*
 * Builds the 52 cards once in Awake, 13 ranks for each suit in SUITS order, then Init sets every
 * card's remaining count to DECKS, so a new shoe holds 8 of each card.
 */
using UnityEngine;

// 1枚のトランプ（シューに残っている枚数つき）
[System.Serializable]
public class CardAssets
{
	public Texture image;	// 絵柄（Textures/trump/ と trump_hide/ の同じ名前で読み込まれる）
	public int value;		// バカラの点数（10,J,Q,Kは0）
	public int num;			// ランク（同じランクでペア）
	public int sets;		// シューに残っている枚数
}

// シュー：52種類のカード×DECKSデッキ
public class TrumpCards : MonoBehaviour
{
	public const int DECKS = 8;
	static readonly string[] SUITS = { "s", "h", "d", "c" };

	public CardAssets[] allCards;

	void Awake()
	{
		allCards = new CardAssets[SUITS.Length * 13];
		for (int i = 0; i < allCards.Length; i++) {
			CardAssets card = new CardAssets ();
			card.num = i % 13 + 1;
			// Ranks 10 to 13 score 0. For example, i = 11 gives num 12 and value 0.
			card.value = card.num < 10 ? card.num : 0;
			card.image = Resources.Load<Texture> ("Textures/trump/" + SUITS [i / 13] + card.num.ToString ("D2"));
			allCards [i] = card;
		}
		Init ();
	}

	// シューを新しくする
	public void Init()
	{
		foreach (CardAssets card in allCards) {
			card.sets = DECKS;
		}
	}
}

/*
 * Publishes this object's AudioSource components through static fields so any script can play a
 * sound, for example SoundControl.ButtonSE.PlayOneShot.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
	static public AudioSource ButtonSE;			// ボタン押下音
	static public AudioSource BetSE;			// ベット時音
	static public AudioSource GetMoneySE;		// 勝ってチップ戻ってくる音
	static public AudioSource JudgeSE;			// 判定時音
	static public AudioSource CardShowSE;		// カード開けた時音
	static public AudioSource NaturalSE;		// ナチュラル時音
	static public AudioSource PairSE;			// Pair時音
	static public AudioSource TieSE;			// Tie時音
	static public AudioSource TimerSE;			// タイマー音
	static public AudioSource WinSE;			// 勝利音
    static public AudioSource CardPutSE;      // カード場所配置
	static public AudioSource MaxBetSE;		// 最高金額上限選択でBET最高金額選んだとき
    static public AudioSource TitleSE;        // タイトルBGM
	
	void Awake(){
		// The fields are filled by component order, so the object needs at least 13 AudioSources
		// or indexing throws. Reordering the components changes which sound each field plays.
		AudioSource[] sources = GetComponents<AudioSource>();
		ButtonSE = sources[0];
		BetSE = sources[1];
		GetMoneySE = sources[2];
		JudgeSE = sources[3];
		CardShowSE = sources[4];
		NaturalSE = sources[5];
		PairSE = sources[6];
		TieSE = sources[7];
		TimerSE = sources[8];
		WinSE = sources[9];
        CardPutSE = sources[10];
		MaxBetSE = sources[11];
        TitleSE = sources[12];
	}
}

/*
 * Coin button that loads its sprite from Resources on Init and, when pushed, sets the bet amount
 * on BaccaratControl.
 */
using UnityEngine;
using UnityEngine.UI;

// 下のコインボタン：押すとベットするコインの額になる
public class BtnControl : MonoBehaviour
{
	private int value;

	public void Init(int _value, string spriteName)
	{
		value = _value;
		GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/coin/" + spriteName);
	}

	public void PushBtn()
	{
		GameObject.Find("GameControler").GetComponent<BaccaratControl>().SetCoin(value);
	}
}

/*
 * Connects one shop chip's buttons to the J_ItemPurchase script on J_Script and labels the chip
 * with its multiplier.
 */
using UnityEngine;
using UnityEngine.UI;

public class J_ItemPurchaseBtn : MonoBehaviour {
	
	private J_ItemPurchase parentScript;

	void Start() {
		parentScript = GameObject.Find("J_Script").GetComponent<J_ItemPurchase>();

		// The FreeChip entry uses bonusChipFactor; other chips show 2 until the first purchase,
		// then purchaseChipFactor. A label like "×2" appears only when the factor is above 1.
		float itemFactor = (transform.parent.name == "FreeChip") ? 
							SystemControl.systemMaster.bonusChipFactor:
							(PlayerPrefs.GetInt("FIRST_PURCHASE_BONUS", 2) == 2) ? 
							2 : SystemControl.systemMaster.purchaseChipFactor;
		
		if (itemFactor > 1) {
			transform.parent.FindChild("itemFactor").gameObject.GetComponent<Text>().text = "×" + itemFactor.ToString();
		} else {
			transform.parent.FindChild("itemFactor").gameObject.GetComponent<Text>().text = string.Empty;
		}
	}

	/// <summary>
	/// The parent's name is the goods index assigned when the chips were built.
	/// </summary>
	public void PushBtn() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		//	pick of the button number
		parentScript.SelectItemForPurchase(int.Parse(transform.parent.name));
	}

	public void PushAd() {
		//	play sound effect
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot(SoundControl.ButtonSE.clip);
		}
		//	Advertisement connection
		if (Ads.TapJoyIsConnected) {
			// The loading overlay opens only when TapJoy is connected.
			SystemControl.ShowLoading();
			Ads.TJP_ShowAd(Ads.ADMODE_SHOP_REWARD);	//showAdCode = 1
		}
	}

}

// The shop popups: J_ItemPurchase (the goods from the store, each an item prefab with its button, and the free chip (ad) button)
// and S_ItemPurchase (one item with its price).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	static void RegisterShopScenes() {
		EngineHost.RegisterScene("J_ItemPurchase", J_ItemPurchaseScene);
		EngineHost.RegisterScene("S_ItemPurchase", S_ItemPurchaseScene);

		// One good in the list: J_ItemPurchase names it by its index and writes the labels, its button reads the index and the factor label.
		GameObject pack = new GameObject("ItemPack", typeof(RectTransform));
		EngineHost.RegisterPrefab("Prefab/Shop/ItemPack", pack);
		Child("itemName", pack).AddComponent<Text>();
		Child("itemPrice", pack).AddComponent<Text>();
		Child("itemIcon", pack).AddComponent<Image>();
		Child("itemFactor", pack).AddComponent<Text>();
		Child("J_buttonItem", pack).AddComponent<J_ItemPurchaseBtn>();
	}

	// The script object "J_Script" (looked up by the item buttons), the title, the group the goods are listed in,
	// the free chip button (its label, in the language's words, its factor label and button) and the app icon, both shown once the store answers.
	public static void J_ItemPurchaseScene() {
		GameObject root = new GameObject("J_ItemPurchase");
		Child("J_TitleText", root).AddComponent<Text>();
		Child("J_ItemGroup", root);
		GameObject freeChip = Child("FreeChip", root);
		GameObject freeChipLabel = Child("itemName", freeChip);
		freeChipLabel.AddComponent<Text>();
		freeChipLabel.AddComponent<LanguageController>().langParamName = "freeChipBtn";
		Child("itemFactor", freeChip).AddComponent<Text>();
		Child("J_buttonAd", freeChip).AddComponent<J_ItemPurchaseBtn>();
		freeChip.SetActive(false);
		GameObject appIcon = Child("J_AppIcon", root);
		appIcon.SetActive(false);

		J_ItemPurchase script = Child("J_Script", root).AddComponent<J_ItemPurchase>();
		script.itemPack = Resources.Load<GameObject>("Prefab/Shop/ItemPack");
		script.freeChipObj = freeChip;
		script.appIconObj = appIcon;
	}

	public static void S_ItemPurchaseScene() {
		GameObject root = new GameObject("S_ItemPurchase");
		GameObject item = Child("S_Item", root);
		Child("itemName", item).AddComponent<Text>();
		Child("itemPrice", item).AddComponent<Text>();
		root.AddComponent<S_ItemPurchase>();
	}
}

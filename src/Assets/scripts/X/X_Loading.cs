/*
 * Loading overlay kept as a single instance in a static; it mirrors SystemControl.loadingMessage
 * every frame until CloseThisDialog removes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class X_Loading : MonoBehaviour
{
	public Text messageText;

	static X_Loading current;

	void Awake ()
	{
		if (current != null) {
			Destroy (gameObject);
			return;
		}
		current = this;
	}

	void Start ()
	{
		// 表示される前に閉じられていた
		if (!SystemControl.showingLoading) {
			// This covers CloseThisDialog being called while the scene was still loading, before
			// current had been set.
			Destroy (gameObject);
		}
	}

	void Update ()
	{
		messageText.text = SystemControl.loadingMessage;
	}

	// ローディング表示を閉じる
	public static void CloseThisDialog ()
	{
		SystemControl.showingLoading = false;
		if (current != null) {
			Destroy (current.gameObject);
			current = null;
		}
	}

	void OnDestroy ()
	{
		if (current == this) {
			current = null;
			SystemControl.showingLoading = false;
		}
	}
}

/*
 * Draggable coin. During the BET state, dragging moves it to where a ray hits the DragCoin layer.
 * On release it bets its value on the first area whose JudgeDraggableCoin reports contact, then
 * snaps back to where it started.
 */
using UnityEngine;

// ドラッグしてベットエリアに置くコイン
public class TouchScript : MonoBehaviour
{
	public bool isContactArea;	//積まれたチップが重なっている

	private int value;
	private Vector3 initPoint;
	private BaccaratControl baccara;

	public void Init(int _value, string spriteName)
	{
		value = _value;
		renderer.material.mainTexture = Resources.Load<Texture>("Textures/coin/" + spriteName);
	}

	void Start()
	{
		// Start records the resting spot that PositionReset returns to, so the coin must be placed
		// in the scene before Start runs.
		initPoint = transform.position;
		baccara = GameObject.Find("GameControler").GetComponent<BaccaratControl>();
	}

	void OnTriggerEnter(Collider col)
	{
		isContactArea = true;
	}

	void OnTriggerExit(Collider col)
	{
		isContactArea = false;
	}

	void OnMouseDrag()
	{
		if (baccara.state == BaccaratControl.GameState.BET) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("DragCoin"))) {
				// The height is fixed so the coin slides flat over the table whatever the ray hit.
				transform.position = new Vector3(hit.point.x, 0.021f, hit.point.z);
			}
		} else {
			PositionReset();
		}
	}

	// 置いたエリアにこのコインの額をベットする
	void OnMouseUp()
	{
		foreach (string area in new string[] { "P_area", "B_area", "TIE_area", "PP_area", "BP_area" }) {
			JudgeDraggableCoin judge = GameObject.Find(area).GetComponent<JudgeDraggableCoin>();
			if (judge.isContactArea) {
				judge.isContactArea = false;
				baccara.betCoin = value;
				baccara.CoinBet(judge.gameObject);
				break;
			}
		}
		PositionReset();
	}

	public void PositionReset()
	{
		transform.position = initPoint;
	}
}

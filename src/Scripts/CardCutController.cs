/*
 * Runs the card-cut scene. For five seconds the player may click a tile to choose where the cut
 * card goes, and if no tile is chosen a fixed tile name is used. The chosen tile name drives a
 * coroutine that splits the tiles between two root objects at that index, animates the cut card in
 * and away with iTween, and moves the two groups apart and back. Start must find the two roots and
 * the cut card among the children before Update or the coroutine runs. isFinish is set only when
 * the whole sequence ends.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CardCutController : MonoBehaviour {

	public int count;								// タイルの総数

	public float margin;							// タイル同士の間隔

	public GameObject prefab;						// 生成するカードのプレハブ

	public bool isStart;							// カットを開始するかどうか

	public bool isFinish;							// カットを終了するかどうか

	private bool isInputActive;						// カットの挿入位置を選択する

	private Transform leftRoot;						// タイルを纏めるオブジェクト

	private Transform rightRoot;					// タイルを纏めるオブジェクト

	private Transform cutCardObj;					// カットカードオブジェクト

	private float timer;							// 経過時間（カットカードを挿入を始める時間を決定する）

	/********************************************************************
	 * カードカットコントローラーの開始処理
	 ********************************************************************
	 */
	void Start () {
		// 必要なオブジェクトを取得する
		foreach( Transform t in transform ){
			if( t.name == "CardCutSet_Left" ){
				leftRoot = t;
			}
			else if( t.name == "CardCutSet_Right" ){
				rightRoot = t;
			}
			else if( t.name == "cutcard" ){
				cutCardObj = t;
			}
		}
		
		isInputActive = true;
		timer = 5;
	}

	/*********************************************************************
	 * カードカットコントローラーの更新処理
	 *********************************************************************
	 */
	void Update () {
		// 経過時間から挿入位置の選択を開始する
		if( 0 <= timer ){
			// Clicks are read only while the timer is still non-negative, so the choice window
			// lasts the 5 seconds set in Start.
			timer -= Time.deltaTime;

			// 挿入位置の選択受付
			if ( Input.GetMouseButtonDown (0) && isInputActive ) {
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				RaycastHit hit;
				
				if ( Physics.Raycast (ray, out hit) && hit.collider.gameObject.name.IndexOf("CardCutSet_")==0 ) {
					// The flag is cleared before the coroutine starts so that later clicks and the
					// timeout branch cannot start a second one.
					isInputActive = false;
					StartCoroutine ("CardMove", hit.collider.gameObject.name);
				}
			}
		}
		else if( isInputActive ){
			// 挿入位置がまだ選ばれていなければ強制的に挿入位置を決定する
			isInputActive = false;
			StartCoroutine ("CardMove", "CardCutSet_40");
		}
	}
	
	/*********************************************************************
	 * カードムーブ
	 *********************************************************************
	 */
	private IEnumerator CardMove( string hitName ) {
		// タッチされたオブジェクトの挿入位置を取得する
		int id = int.Parse(hitName.Substring(11));		// "CardCutSet_"は11文字分
		// Every child other than the two roots and the cut card counts as a tile, in hierarchy
		// order, so count must equal that number of children.
		Transform[] tiles = new Transform[ count ];				// タイルの配列
		int i = 0;
		// タイルを配列に入れる
		foreach( Transform t in transform ){
			if( t.name != "CardCutSet_Left" && t.name != "CardCutSet_Right" && t.name != "cutcard" ){
				tiles[ i ] = t;
				++i;
			}
		}
		// タイルを分ける
		for( int j = 0; j < tiles.Length; ++j ){
			Transform t = tiles[ j ];
			// Tiles before index id go to the left root and the rest go to the right. For example,
			// with id 40, tiles 0–39 are on the left. The array was filled before any reparenting,
			// so moving tiles does not disturb this loop.
			if( j < id ){
				t.parent = leftRoot;
			}
			else{
				t.parent = rightRoot;
			}
		}

		// カットカードの移動距離
		float cutMove = id * margin - cutCardObj.localPosition.z;
		// 左側のタイルの移動距離
		float leftMove = (count * margin) - ((id-1) * margin);
		// 右側のタイルの移動距離
		float rightMove = ((count * margin) - ((count-id+1) * margin)) * -1;

		// アニメーション
		// カードを挿入位置まで移動させる
		iTween.MoveAdd( cutCardObj.gameObject, new Vector3(0, 0, cutMove), 0.5f);
		// With count 80, margin 0.1 and id 40, leftMove is 8 − 3.9 = 4.1 and rightMove is −(8 −
		// 4.1) = −3.9. The groups move in opposite z directions by amounts whose sizes add up to
		// count×margin. Each wait matches its tween time so the steps play one after another.
		yield return new WaitForSeconds(0.5f);
		// カードを上に移動させる
		iTween.MoveAdd( cutCardObj.gameObject, new Vector3(0, 1.2f, 0), 1);
		yield return new WaitForSeconds(1);
		// カードを右に移動させる
		iTween.MoveAdd( cutCardObj.gameObject, new Vector3(-0.3f, 0, 0), 1);
		yield return new WaitForSeconds(1);
		// カードを削除する
		Destroy( cutCardObj.gameObject );
		// 右側を下に移動して隠す（隠す動作を分かりやすくするため）
		iTween.MoveAdd( rightRoot.gameObject, new Vector3(0, -1.5f, 0), 1 );
		yield return new WaitForSeconds(1);
		// 挿入部分を拡げる
		iTween.MoveAdd( leftRoot.gameObject, new Vector3(0, 0, leftMove), 1);
		iTween.MoveAdd( rightRoot.gameObject, new Vector3(0, 0, rightMove), 1);
		yield return new WaitForSeconds(1);
		// 右側を上に戻す
		iTween.MoveAdd( rightRoot.gameObject, new Vector3(0, 1.5f, 0), 1 );
		yield return new WaitForSeconds(1);

		// Set only after the last tween has had its full second; nothing in this class resets it.
		isFinish = true;
	}
	
	/********************************************************************
	 * タイルを並べる処理
	 ********************************************************************
	 */
	[ContextMenu("generate tiles")]
	private void GenerateTiles(){
	}
	
}

/*
 * Builds and shows a scoreboard of Player, Banker and TIE results read from a DataToJson object.
 * The grids are a big road where ties take their own cell, a second big road where a tie only
 * marks the previous icon, three derived roads (big eye, small, cockroach) computed from that
 * second grid, and a bead grid holding the first 72 results in order. Start finds the UI objects,
 * reads saved flags from PlayerPrefs, then calls ClearBoards and CreateBoards. Each Init method
 * precomputes an anchor offset for every cell. The Create methods walk the results, pick a cell,
 * create a prefab under the matching panel and shift its anchors by that cell's offset. Derived
 * colors are first collected as "RED"/"BLUE" strings and drawn afterwards, so ClearBoards must run
 * before every rebuild.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Board : MonoBehaviour
{
	/// <summary>
	/// When true, ShowBoard shows only the tie-including big road, InitBigRoadSQs keeps its default
	/// cell size and uses the pre-table offsets, and big road icons get no number or pair marks.
	/// </summary>
	public bool isPreTableScene;	//事前読み込み画面を表示しているか

	//canvas
	private Canvas boadCanvas;
	private Canvas BigRoadCanvas;
	private Canvas BigRoadCanvas2;
	private Canvas BigEyeRoadCanvas;
	private Canvas SmallRoadCanvas;
	private Canvas CockroachRoadCanvas;
	private Canvas NextMarkCanvas;
	private Canvas BreadRoadCanvas;
	private Canvas RightSideCanvas;
	/// <summary>
	/// Chooses which big road canvas ShowBoard and ReLoadUI enable: true shows the grid with ties
	/// as cells (BigRoadCanvas), false the grid where ties are marks on the previous icon
	/// (BigRoadCanvas2).
	/// </summary>
	public static bool isTieView;

	/// <summary>
	/// Every grid is stored column-major: index = column * 6 + row. So 198 is 33 columns of 6, 294
	/// is 49 columns of 6, and 72 is 12 columns of 6; for example, column 2 row 3 is index 15.
	/// </summary>
	public BigRoadSQ[] bigRoadSQs = new BigRoadSQ[198];
	public BigRoadSQ[] bigRoadSQs2 = new BigRoadSQ[198];
	public BigEyeRoadSQ[] bigEyeRoadSQs = new BigEyeRoadSQ[294];
	public SmallRoadSQ[] smallRoadSQs = new SmallRoadSQ[294];
	public CockroachRoadSQ[] cockroachRoadSQs = new CockroachRoadSQ[294];
	public BreadRoadSQ[] breadRoadSQs = new BreadRoadSQ[72];	

	//icon prefab
	private GameObject bigRoadIcon;
	private GameObject bigEyeRoadIcon;
	private GameObject smallRoadIcon;
	private GameObject cockroachRoadIcon;
	private GameObject breadRoadIcon;
	
	//パネルごとのアンカー調整
	private float bigRoadX = 0.03f;		//33列
	/// <summary>
	/// Outside the pre-table scene, InitBigRoadSQs overwrites bigRoadX and bigRoadY from the panel
	/// texture, so these values only hold in that scene.
	/// </summary>
	private float bigRoadY = 0.14f;		//6行
	private float bigEyeRoadX = 0.0201f;	//50列
	private float bigEyeRoadY = 0.1667f;	//6行
	private float smallRoadX = 0.0201f;	//50列
	private float smallRoadY = 0.1667f;	//6行
	private float cockroachRoadX = 0.0201f;	//50列
	private float cockroachRoadY = 0.1667f;	//6行
	private float breadRoadX = 0.082f;	//14列
	/// <summary>
	/// Overwritten by InitBreadRoadSQs from the bead panel's texture and anchors; breadRoadX keeps
	/// its fixed value.
	/// </summary>
	private float breadRoadY = 0.1667f;	//6行
	


	/// <summary>
	/// Read from PlayerPrefs key "BOARDTYPE" in initSelectBoardType, defaulting to 3, and used by
	/// ShowBoard to decide which road canvases appear.
	/// </summary>
	public static int boardType;  // 1を初級　2を中級　3を上級とする


	public static bool isAutoBoardShow = true;
	public static bool isPairShow = true;
	public static bool isNumShow = true;
	/// <summary>
	/// When true, Player is drawn blue and Banker red; when false, the sprite files and text color
	/// tags are swapped. Like the other flags above, it is loaded from PlayerPrefs in Start, and
	/// only when its key exists.
	/// </summary>
	public static bool isColorChange = true;

	//パネルの次を表示する
	private Image pNextBigEyeImg;
	private Image pNextSmallImg;
	private Image pNextCockroachImg;

	private Image bNextBigEyeImg;
	private Image bNextSmallImg;
	private Image bNextCockroachImg;

	//スプライト
	private Sprite redCircle;
	private Sprite blueCircle;
	private Sprite greenCircle;

	private Sprite redDot;
	private Sprite blueDot;
	private Sprite greenDot;

	private Sprite miniRedCircle;
	private Sprite miniBlueCircle;

	private Sprite miniRedDot;
	private Sprite miniBlueDot;

	private Sprite redSlush;
	private Sprite blueSlush;
	
	private Sprite nextMark;

	private Sprite playerPairRev;
	private Sprite bankerPairRev;

	//RightSide
	private Text gameNumTX;
	private Text boardLabelP;
	private Text boardLabelB;
	private Text pNumTX;
	private Text bNumTX;
	private Text tNumTX;
	private Text nNumTX;
	private Text ppNumTX;
	private Text bpNumTX;
	private Text boardLabelPP;
	private Text boardLabelBP;
	private int pNum ;
	private int bNum ;
	private int tNum ;
	private int nNum ;
	private int ppNum ;
	private int bpNum ;

	//表示中のroadIconを管理
	private List<string> bigEyeIcons = new List<string> ();
	private List<string> smallRoadIcons = new List<string> ();
	private List<string> cockroachRoadIcons = new List<string> ();

	//当日収支
	private GameObject totalResultPanel;
	/// <summary>
	/// The right-side panel that OpenTotalResult and CloseTotalResult slide horizontally.
	/// </summary>
	private bool isTotalResultPanel;

	//総合成績表示　HideShow
	public void ShowBoard() {
		// Shows the board. The big road canvas is picked from isTieView. Then boardType selects
		// the rest: 1 shows only the big road and the right side, 2 adds the three derived roads
		// and the next-mark panel, and 3 also adds the bead road. The pre-table scene then
		// overrides all of this. The GameObject.Find calls below only find active objects, so the
		// tie toggle images must be active when this runs.
		boadCanvas.enabled = true;
		Image tieToggleImage = GameObject.Find ("T_Toggle_Back").GetComponent<Image> ();
		Image CheckImage = GameObject.Find ("T_Togglr_Checkmark").GetComponent<Image> ();
		Image nextMarkImage = GameObject.Find ("PanelNextMark").GetComponent<Image> ();
		// nextMark is only loaded in ResultToBigRoad, so this image gets a sprite only after a big
		// road has been built at least once.
		nextMarkImage.sprite = nextMark;
		if (Board.isTieView) {
			BigRoadCanvas.enabled = true;
			BigRoadCanvas2.enabled = false;
		} else {
			BigRoadCanvas2.enabled = true;
			BigRoadCanvas.enabled = false;
		}
		RightSideCanvas.enabled = true;
		switch (Board.boardType) {
		case 1:
			BigEyeRoadCanvas.enabled = false;
			SmallRoadCanvas.enabled = false;
			CockroachRoadCanvas.enabled = false;
			BreadRoadCanvas.enabled = false;
			NextMarkCanvas.enabled = false;
			tieToggleImage.enabled = false;
			CheckImage.enabled = false;
			break;
		case 2:
			BigEyeRoadCanvas.enabled = true;
			SmallRoadCanvas.enabled = true;
			CockroachRoadCanvas.enabled = true;
			BreadRoadCanvas.enabled = false;
			NextMarkCanvas.enabled = true;
			tieToggleImage.enabled = true;
			// The checkmark is only switched on here, never off, so in types 2 and 3 it keeps
			// whatever state it had when isTieView is false.
			if (Board.isTieView) {
				CheckImage.enabled = true;
			}
			break;
		case 3:
			BigEyeRoadCanvas.enabled = true;
			SmallRoadCanvas.enabled = true;
			CockroachRoadCanvas.enabled = true;
			BreadRoadCanvas.enabled = true;
			NextMarkCanvas.enabled = true;
			tieToggleImage.enabled = true;
			if (Board.isTieView) {
				CheckImage.enabled = true;
			}
			break;
		}
		// Runs after the switch, so in the pre-table scene boardType has no effect and only the
		// tie-including big road stays visible.
		if (isPreTableScene) {
			BigRoadCanvas.enabled = true;
			BigRoadCanvas2.enabled = false;
			BigEyeRoadCanvas.enabled = false;
			SmallRoadCanvas.enabled = false;
			CockroachRoadCanvas.enabled = false;
			BreadRoadCanvas.enabled = false;
			NextMarkCanvas.enabled = false;
			tieToggleImage.enabled = false;
			CheckImage.enabled = false;
			RightSideCanvas.enabled = false;
		} else {
			// CloseBoardSetting also plays the button sound when MenuUI.isSound is set, so showing
			// the board outside the pre-table scene makes that sound.
			CloseBoardSetting ();
		}
	}

	public void ReLoadUI() {
		// Reapplies the isTieView choice only while the board is visible, so the two big road
		// canvases swap without changing the other roads.
		if (boadCanvas.enabled) {
			if ( Board.isTieView) {
				BigRoadCanvas.enabled = true;
				BigRoadCanvas2.enabled = false;
			} else {
				BigRoadCanvas2.enabled = true;
				BigRoadCanvas.enabled = false;
			}
		}
	}

	public void HideBoard() {
		// Only disables canvases. Placed icons, counters and the tie toggle images are left as
		// they are, so ShowBoard can reveal the same board again.
		boadCanvas.enabled = false;
		BigRoadCanvas.enabled = false;
		BigRoadCanvas2.enabled = false;
		BigEyeRoadCanvas.enabled = false;
		SmallRoadCanvas.enabled = false;
		CockroachRoadCanvas.enabled = false;
		NextMarkCanvas.enabled = false;
		BreadRoadCanvas.enabled = false;
		RightSideCanvas.enabled = false;
	}

	//ボタンに紐づけ
	public void PushHideBoard() {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		HideBoard	();
	}

	//ボードは常に右側に表示
	//当日収支の表示を行う
	public void OpenTotalResult() {
		// Moves the panel 120 units left over 0.2 s, relative to where it is now. Open and Close
		// must alternate; two opens in a row shift the panel 240 units.
		iTween.MoveBy (totalResultPanel, iTween.Hash ("x", -120, "time", 0.2, "easeType", "linear"));
	}
	//当日収支を閉じる
	public void CloseTotalResult() {
		iTween.MoveBy (totalResultPanel, iTween.Hash ("x", 120, "time", 0.2, "easeType", "linear"));
	}

	//ボード設定を開く
	public void OpenBoardSetting() {
		// Hides the board before menuUI shows the score settings. menuUI is only set in Start, so
		// calling this earlier fails.
		HideBoard ();
		menuUI.ScoreAppear ();
	}
	//ボード設定を閉じる
	public void CloseBoardSetting() {
		if (MenuUI.isSound) {
			SoundControl.ButtonSE.PlayOneShot (SoundControl.ButtonSE.clip);
		}
		menuUI.ScoreBoardCanvas.GetComponent<Canvas> ().enabled = false;
	}

	//メニューから表示種別を選択
	//戦略表示なし、タイ回数表示などを選択
	//ボタンから
	public void SelectBoardType(int type) {
		// Saves the choice immediately, but the visible canvases change only on the next ShowBoard
		// call.
		boardType = type;
		PlayerPrefs.SetInt ("BOARDTYPE", boardType);
	}

	//種別の初期化
	private void initSelectBoardType() {
		// With no saved key, the type is 3. A saved value outside 1 to 3 is kept but turns on none
		// of the three toggles.
		if ( PlayerPrefs.HasKey ("BOARDTYPE") ) {
			boardType = PlayerPrefs.GetInt ("BOARDTYPE");
		} else {
			boardType = 3;
		}
		switch (boardType) {
			case 1:
				GameObject.Find ("Syokyu").GetComponent<Toggle> ().isOn = true;
				break;
			case 2:
				GameObject.Find ("Chukyu").GetComponent<Toggle> ().isOn = true;
				break;
			case 3:
				GameObject.Find ("Kokyu").GetComponent<Toggle> ().isOn = true;
				break;
		}
	}

	//それぞれのIndexを表現するクラスを作成
	public void InitBigRoadSQs(BigRoadSQ[] sqs) {

		// Computes the cell size from the big road panel's sprite. bigRoadX reduces to 1/33 of the
		// width (about 0.0303). bigRoadY is the texture's height scaled by Screen.width /
		// tex.width, as a fraction of screen height, divided by 6 rows. Example: a 1650x300
		// texture on 1920x1080 gives ratio 1.1636 and bigRoadY = 349.1 / 1080 / 6 ≈ 0.0539.
		if (!isPreTableScene) {
			//ビッグロード　画像の大きさからマージンを計算
			//パネルのサイズ調整を自動化
			Texture tex = GameObject.Find("PanelBigRoad").GetComponent<Image> ().sprite.texture;
			float ratio = Screen.width * 1.0f / tex.width;
			bigRoadX = tex.width * ratio / (Screen.width * 1.0f) / 33.0f;
			bigRoadY = tex.height * ratio / (Screen.height * 1.0f) / 6.0f;
		}

		// Here y is the column (0 to 32) and x is the row (0 to 5), which matches the index column
		// * 6 + row used by every grid lookup.
		for (int y = 0; y < 33; y++) {	//ビッグロード　33列表示
			for (int x = 0; x < 6; x++) {		//ビッグ路 6行表示

				//アンカー調整　値は手動なので調整できない
				float overX = 0.0f;
				float overY = 0.0f;

				// Hand-set vertical nudges: rows 0 to 2 get 0, row 3 gets 0.001, and rows 4 and 5
				// get 0.003.
				overY = x != 3 ? x > 3 ? 0.003f : 0 : 0.001f;
				// Outside the pre-table scene this keeps the value above. In the pre-table scene
				// it replaces it: rows 0 to 2 become -0.005 and rows 3 to 5 become -0.006.
				overY = !isPreTableScene || x >= 3 ? !isPreTableScene || x <= 2 ? overY : -0.006f : -0.005f;	//3,2
				if (isPreTableScene) {
					// In the pre-table scene each column drifts right by 0.00025, so column 10
					// gains 0.0025.
					overX = 0.00025f * y;
				}
				// Rows grow downward, so the y offset is negative. For example, row 2 with
				// bigRoadY 0.0539 sits 0.1078 below the top before the nudge. A new object
				// replaces each cell, which also clears its winner and icon.
				sqs[y * 6 + x] = new BigRoadSQ(){
					sqNum = y * 6 + x,
					anOffset = new Vector2(bigRoadX * y + overX , -1 * bigRoadY * x  + overY),
					colNum = y,
					rowNum = x
				};
        	}
		}
	}

	/// <summary>
	/// Fills all 294 cells (49 columns of 6) with fixed spacing. Column 0 is nudged right by 0.002;
	/// row 0 is nudged down by 0.02, rows 2 to 4 up by 0.015 and row 5 up by 0.025. The small and
	/// cockroach road grids below use identical offsets.
	/// </summary>
	public void InitBigEyeRoadSQs() {

		for (int y = 0; y < 49; y++) {
			for (int x = 0; x < 6; x++) {
				
				//アンカー調整　値は手動なので調整できない
				float overX =  y != 0 ? 0 :  0.002f;
				float overY =  x != 0 ? x <= 1 || x >= 5 ? x != 5 ? 0 : 0.025f : 0.015f : -0.02f ;
				
				bigEyeRoadSQs[y * 6 + x] = new BigEyeRoadSQ(){
					sqNum = y * 6 + x,
					anOffset = new Vector2(bigEyeRoadX * y + overX , -1 * bigEyeRoadY * x  + overY),
					colNum = y,
					rowNum = x
				};      
			}
		}
	}
		
	public void InitSmallRoadSQs() {
		
		for (int y = 0; y < 49; y++) {
			for (int x = 0; x < 6; x++) {
				
				//アンカー調整　値は手動なので調整できない
				float overX =  y != 0 ? 0 :  0.002f;
				float overY =  x != 0 ? x <= 1 || x >= 5 ? x != 5 ? 0 : 0.025f : 0.015f : -0.02f ;
				
				smallRoadSQs[y * 6 + x] = new SmallRoadSQ(){
					sqNum = y * 6 + x,
					anOffset = new Vector2(smallRoadX * y + overX , -1 * smallRoadY * x  + overY),
					colNum = y,
					rowNum = x
				};      
			}
		}
	}

	public void InitCockroachRoadSQs() {
		
		for (int y = 0; y < 49; y++) {
			for (int x = 0; x < 6; x++) {
				
				//アンカー調整　値は手動なので調整できない
				float overX =  y != 0 ? 0 :  0.002f;
				float overY =  x != 0 ? x <= 1 || x >= 5 ? x != 5 ? 0 : 0.025f : 0.015f : -0.02f ;
				
				cockroachRoadSQs[y * 6 + x] = new CockroachRoadSQ(){
					sqNum = y * 6 + x,
					anOffset = new Vector2(cockroachRoadX * y + overX , -1 * cockroachRoadY * x  + overY),
					colNum = y,
					rowNum = x
				};      
			}
		}
	}

	public void InitBreadRoadSQs() {

		//パン画像の大きさからマージンを計算
		//パネルのサイズ調整を自動化
		GameObject panel = GameObject.Find("PanelBreadRoad");
		Texture tex = panel.GetComponent<Image> ().sprite.texture;
		Vector2 v = panel.GetComponent<RectTransform> ().anchorMax;
		float ratio = Screen.width * v.x / tex.width;
		breadRoadY = tex.height * ratio/ (Screen.height * v.y) / 6.0f;
		
		for (int y = 0; y < 12; y++) {
			for (int x = 0; x < 6; x++) {

				// Each of the 12 columns drifts right by 0.0003. Only sqNum and anOffset are set
				// here, because bead placement in CreateBigRoad uses the result index directly.
				float overX = 0.0003f * y;
				
				breadRoadSQs[y * 6 + x] = new BreadRoadSQ(){
					sqNum = y * 6 + x,
					anOffset = new Vector2(breadRoadX * y + overX, -1 * breadRoadY * x)
				};      
			}
		}
	}

	//indexからBigRoadが持つ情報を取得
	BigRoadSQ getBigRoadSQ(int colNum,int rowNum) {
		// If the index runs one past the end, the lookup steps back one row. For example, column
		// 33 row 0 gives 198, which becomes 197 (column 32 row 5). Only a single step back is
		// taken.
		if (bigRoadSQs.Length <= colNum * 6 + rowNum) {
			rowNum--;
		}
		return bigRoadSQs [colNum * 6 + rowNum];
	}

	BigRoadSQ getBigRoadSQ2(int colNum,int rowNum) {
		if (bigRoadSQs2.Length <= colNum * 6 + rowNum) {
			rowNum--;
		}
		return bigRoadSQs2 [colNum * 6 + rowNum];
	}

	/// <summary>
	/// These lookups do no range check, so callers must keep the column and row inside the
	/// 49-column grid.
	/// </summary>
	BigEyeRoadSQ getBigEyeRoadSQ(int colNum, int rowNum) {
		return bigEyeRoadSQs[colNum * 6 + rowNum];
	}

	SmallRoadSQ getSmallRoadSQ(int colNum, int rowNum) {
		return smallRoadSQs[colNum * 6 + rowNum];
	}
			
	CockroachRoadSQ getCockroachRoadSQ(int colNum, int rowNum) {
		return cockroachRoadSQs[colNum * 6 + rowNum];
	}

	BigRoadSQ getLeftSQ(BigRoadSQ sq) {
		// Cells in column 0 have no left neighbour, so they return cell 0. The leftward walks in
		// the Create methods then stop there, because cell 0 holds a winner after the first
		// placement.
		if (sq.sqNum - 6 < 0) {
			return bigRoadSQs [0];
		}
		return bigRoadSQs [sq.sqNum-6];
	}

	BigRoadSQ getLeftSQ2(BigRoadSQ sq) {
		if (sq.sqNum - 6 < 0) {
			return bigRoadSQs2 [0];
		}
		return bigRoadSQs2 [sq.sqNum-6];
	}

	/// <summary>
	/// No range check: the argument must not be in column 0. The leftward walk in CreateBigEyeRoad
	/// stops at column 1, because cell 0 is already colored.
	/// </summary>
	BigEyeRoadSQ getBigEyeLeftSQ(BigEyeRoadSQ sq) {
		return bigEyeRoadSQs [sq.sqNum-6];
	}

	SmallRoadSQ getSmallLeftSQ(SmallRoadSQ sq) {
		return smallRoadSQs [sq.sqNum-6];
	}

	CockroachRoadSQ getCockroachLeftSQ(CockroachRoadSQ sq) {
		return cockroachRoadSQs [sq.sqNum-6];
	}

	/// <summary>
	/// Returns the cell in the same row one column to the right of a second-grid cell.
	/// </summary>
	BigRoadSQ getRightSQ2(BigRoadSQ sq) {
		return bigRoadSQs2 [sq.sqNum+6];
	}

	BigRoadSQ getNextSQ(BigRoadSQ sq) {
		// The next index is the cell below, or the top of the next column after row 5. It is
		// clamped to the last cell (197) so the walk in CreateBigRoad cannot step past the array.
		int num = sq.sqNum + 1 <= bigRoadSQs.Length - 1 ? sq.sqNum + 1 : bigRoadSQs.Length - 1;
		return bigRoadSQs [num];
	}

	BigRoadSQ getNextSQ2(BigRoadSQ sq) {
		int num = sq.sqNum + 1 <= bigRoadSQs2.Length - 1 ? sq.sqNum + 1 : bigRoadSQs2.Length - 1;
		return bigRoadSQs2 [num];
	}

	BigEyeRoadSQ getBigEyeNextSQ(BigEyeRoadSQ sq) {
		return bigEyeRoadSQs [sq.sqNum+1];
	}

	SmallRoadSQ getSmallNextSQ(SmallRoadSQ sq) {
		return smallRoadSQs [sq.sqNum+1];
	}

	CockroachRoadSQ getCockroachNextSQ(CockroachRoadSQ sq) {
		return cockroachRoadSQs [sq.sqNum+1];
	}

	/// <summary>
	/// Returns the cell just before the given one in the second grid: the cell above, or the bottom
	/// of the previous column after row 0.
	/// </summary>
	BigRoadSQ getPreSQ2(BigRoadSQ sq) {
		return bigRoadSQs2 [sq.sqNum-1];
	}

	//ビッグロードを作成
	public void CreateBigRoad() {

		// The placeholder previous result has winner "Player". Because of this, the first result
		// lands on cell 0 whatever it is: same winner and TIE take the same-column branch with no
		// move when i is 0, and a different winner takes the i == 0 case.
		GameResult pre = new GameResult("Player", false, 9, false, false, false, 100, 0, false);
		BigRoadSQ nowSQ;
		int nowCol = 0;
		// With no data source nothing is drawn, and the right-side texts keep their previous
		// values.
		if (jsonData == null) {
			return;
		}
		for (int i = 0; i < jsonData.resultList.Count; i++) {

			//ビッグロードに収まらない場合打ち切る
			if (nowCol + 6 >= bigRoadSQs.Length) {
				break;
			}

			nowSQ = bigRoadSQs [nowCol];
			// A repeat of the last non-tie winner, or a TIE, continues the current column
			// downward; in this grid a tie takes a cell of its own.
			if (jsonData.resultList[i].winner == pre.winner || jsonData.resultList[i].winner == "TIE"){
				// If the cell below is the top of the next column (this column is full) or is
				// already taken, the streak turns right. It moves one column over in the same row,
				// then slides down while the next cell is free and in the same column.
				if (getNextSQ (nowSQ).rowNum == 0 || getNextSQ(nowSQ).winner != null) {
					nowCol = nowCol + 6;
					nowSQ = bigRoadSQs [nowCol];
					while (getNextSQ (nowSQ).rowNum != 0 && getNextSQ (nowSQ).winner == null) {
						
						if (bigRoadSQs.Length == nowSQ.sqNum + 1) {
							break;
						}
						nowSQ = bigRoadSQs [nowSQ.sqNum + 1];
						nowCol = nowSQ.sqNum;
					}
				} else {
					// Otherwise the cursor moves down one row. For the first result it stays on
					// cell 0.
					if (i > 0) {
						nowCol= nowCol + 1;
					}
					nowSQ = bigRoadSQs [nowCol];
				}
			} else {
				// A change of winner starts at the top of the next column, then walks left while
				// the column to its left is empty. Example: the cursor is in column 3 and column 4
				// row 0 is empty while column 3 row 0 is filled, so the result lands on column 4
				// row 0. After a streak has turned right, the walk returns to the first column
				// whose top is still free.
				nowSQ = getBigRoadSQ (nowSQ.colNum + 1, 0);  //新しい次元の０(赤)にvertexを貼る　名前の通り
				if (i != 0) {
					while (getLeftSQ (nowSQ).winner == null) {
						nowSQ = getLeftSQ (nowSQ);	//left to the border | red vertex
					}
				} else if (i == 0) {
					nowSQ = bigRoadSQs[0];
				}
				//カーソルを仮おきする
				nowCol = nowSQ.sqNum;
			}

			//プレハブNextをインスタンス化
			GameObject iconI = ResultToBigRoad (jsonData.resultList [i], true);

			//配置場所(canvasの中の座標体系)
			RectTransform _rectTransform = iconI.GetComponent (typeof (RectTransform)) as RectTransform;
			// Zero offsets make the icon's rect follow its anchors exactly. Pinning anchorMin.y to
			// 1 - bigRoadY makes the anchor box one cell tall at the top of the panel before it is
			// shifted by the cell's offset.
			_rectTransform.offsetMax = new Vector2 (0, 0);
			_rectTransform.offsetMin = new Vector2 (0, 0);
			if (!isPreTableScene) {
				_rectTransform.anchorMin = new Vector2 (_rectTransform.anchorMin.x, 1 - bigRoadY);
			}

			Vector2 tmpAnchorMin = _rectTransform.anchorMin + nowSQ.anOffset;
			Vector2 tmpAnchorMax = _rectTransform.anchorMax + nowSQ.anOffset;

			_rectTransform.anchorMin = tmpAnchorMin;
			_rectTransform.anchorMax = tmpAnchorMax;

			//グラフ座標管理側の更新、1個前の情報を更新
			bigRoadSQs [nowSQ.sqNum].winner = jsonData.resultList [i].winner;

			// Ties never become pre, so a tie does not break a streak: the next result is compared
			// with the last non-tie winner.
			if (jsonData.resultList [i].winner != "TIE") {
				pre = jsonData.resultList [i];
			}
			// The bead road places the first 72 results by their index alone, so result 6 goes to
			// column 1 row 0, whatever the big road's layout.
			if (i < breadRoadSQs.Length) {
				GameObject iconII = ResultToBreadRoad(jsonData.resultList[i]);
				//配置場所(canvasの中の座標体系)
				RectTransform _rectTransformII = iconII.GetComponent (typeof (RectTransform)) as RectTransform;
				_rectTransformII.offsetMax = new Vector2 (0, 0);
				_rectTransformII.offsetMin = new Vector2 (0, 0);
				_rectTransformII.anchorMin = new Vector3 (_rectTransformII.anchorMin.x, 1 - breadRoadY);

				Vector2 tmpAnchorMinII = _rectTransformII.anchorMin + breadRoadSQs [i].anOffset;
				Vector2 tmpAnchorMaxII = _rectTransformII.anchorMax + breadRoadSQs [i].anOffset;

				_rectTransformII.anchorMin = tmpAnchorMinII;
				_rectTransformII.anchorMax = tmpAnchorMaxII;
			}

			// The right-side texts are rewritten on every pass of the loop, so they end up showing
			// the counters as they stand after the last result processed here. The color tags use
			// Unity rich text, and their colors follow isColorChange.
			gameNumTX.text = jsonData.resultList.Count.ToString ();
			
			if (isColorChange) {
				boardLabelP.text = "<color=blue>P</color>";
				boardLabelB.text = "<color=red>B</color>";
				boardLabelPP.text = "<color=blue>PP</color>";
				boardLabelBP.text = "<color=red>BP</color>";
				pNumTX.text = "<color=blue>";
				bNumTX.text = "<color=red>";
				ppNumTX.text = "<color=blue>";
				bpNumTX.text = "<color=red>";
			} else {
				boardLabelP.text = "<color=red>P</color>";
				boardLabelB.text = "<color=blue>B</color>";
				boardLabelPP.text = "<color=red>PP</color>";
				boardLabelBP.text = "<color=blue>BP</color>";
				pNumTX.text = "<color=red>";
				bNumTX.text = "<color=blue>";
				ppNumTX.text = "<color=red>";
				bpNumTX.text = "<color=blue>";
			}


			pNumTX.text += pNum.ToString () + "</color>";
			bNumTX.text += bNum.ToString () + "</color>";
			tNumTX.text = tNum.ToString ();
			nNumTX.text = nNum.ToString ();
			ppNumTX.text += ppNum.ToString () + "</color>";
			bpNumTX.text += bpNum.ToString () + "</color>";
		}

	}

	/// <summary>
	/// ビッグロード2を作成
	/// </summary>
	public void CreateBigRoad2() {

		// Builds the grid where ties have no cell. preRow counts how many times the current streak
		// has turned right, and resets when a new column starts.
		GameResult pre = new GameResult("Player", false, 9, false, false, false, 100, 0, false);
		BigRoadSQ nowSQ;
		int nowCol = 0;
		int preRow = 0;

		BigRoadSQ preSQ = bigRoadSQs2 [0];
		// A placeholder cell whose winner is "Player". Passed as now with record false, it makes
		// each ResultTo*Road method compute the mark a Player result would add next, for the p and
		// b next images.
		BigRoadSQ preRightSQ = new BigRoadSQ (){
			sqNum =  999,
			anOffset = new Vector2(0,0),
			colNum = 1000,
			rowNum = 1000,
			winner = "Player"
		};
		
		if (jsonData == null) {
			return;
		}

		for (int i = 0; i < jsonData.resultList.Count; i++) {
			
			//ビッグロードに収まらない場合打ち切る
			if (nowCol + 6 >= bigRoadSQs2.Length) {
				break;
			}


			nowSQ = bigRoadSQs2 [nowCol];
			// The first non-tie result goes to cell 0, whatever its winner. This is detected by
			// cell 0 having no icon yet, so leading ties are skipped rather than counted by index.
			if (bigRoadSQs2 [0].icon == null) {
				nowSQ = bigRoadSQs2 [0];
			} else if (jsonData.resultList[i].winner == pre.winner ){
				if (getNextSQ2 (nowSQ).rowNum == 0 || getNextSQ2(nowSQ).winner != null) {
					nowCol = nowCol + 6;
					nowSQ = bigRoadSQs2 [nowCol];
					while (getNextSQ2 (nowSQ).rowNum != 0 && getNextSQ2 (nowSQ).winner == null) {
						
						if (bigRoadSQs2.Length == nowSQ.sqNum + 1) {
							break;
						}
						nowSQ = bigRoadSQs2 [nowSQ.sqNum + 1];
						nowCol = nowSQ.sqNum;
					}
					preRow++;
				} else {
					if (bigRoadSQs2[0].icon != null) {
						nowCol= nowCol + 1;
					}
					nowSQ = bigRoadSQs2 [nowCol];
				}
			} else if (jsonData.resultList[i].winner == "TIE"){
				if (bigRoadSQs2[0].icon != null) {
					nowSQ.icon.transform.FindChild ("TieImage").GetComponent<Image> ().enabled = true;
				}
			}else {
				// Same new-column search as in CreateBigRoad. There is no first-result case here,
				// because the cell-0 branch above already handles it.
				nowSQ = getBigRoadSQ2 (nowSQ.colNum + 1, 0);  //新しい次元の０(赤)にvertexを貼る　名前の通り
				while (getLeftSQ2 (nowSQ).winner == null) {
					nowSQ = getLeftSQ2 (nowSQ);	//left to the border | red vertex
				}
				//カーソルを仮おきする
				nowCol = nowSQ.sqNum;
				preRow = 0;
			}
			
			//プレハブNextをインスタンス化
			if (jsonData.resultList[i].winner != "TIE") {
				
				GameObject icon = ResultToBigRoad (jsonData.resultList [i], false);
				
				//配置場所(canvasの中の座標体系)
				RectTransform _rectTransform = icon.GetComponent (typeof (RectTransform)) as RectTransform;
				_rectTransform.offsetMax = new Vector2 (0, 0);
				_rectTransform.offsetMin = new Vector2 (0, 0);
				if (!isPreTableScene) {
					_rectTransform.anchorMin = new Vector2 (_rectTransform.anchorMin.x, 1 - bigRoadY);
				}
				
				Vector2 tmpAnchorMin = _rectTransform.anchorMin + nowSQ.anOffset;
				Vector2 tmpAnchorMax = _rectTransform.anchorMax + nowSQ.anOffset;
				
				_rectTransform.anchorMin = tmpAnchorMin;
				_rectTransform.anchorMax = tmpAnchorMax;
				
				//グラフ座標管理側の更新、1個前の情報を更新
				bigRoadSQs2 [nowSQ.sqNum].icon = icon;
				bigRoadSQs2 [nowSQ.sqNum].winner = jsonData.resultList [i].winner;
			}

			// Index 6 is column 1 row 0, so big eye marks start from column 1 row 1 onward. The
			// first call records a mark from preSQ versus nowSQ, using the cell left of preSQ and
			// the cell below it. When the streak has turned right twice or more, the left pair is
			// dropped and only the repeat matters.
			if (nowSQ.sqNum > 6 && jsonData.resultList[i].winner != "TIE") {
					BigRoadSQ preLeft = getLeftSQ2(preSQ);
					BigRoadSQ nextSQ;
					if (preRow >= 2) {
						preLeft = null;
						nextSQ = null;	
					} else {
						nextSQ = getNextSQ2(preLeft);	
					}

					//ビッグアイロードの色を決める
					ResultToBigEyeRoad ( preLeft, nextSQ, preSQ , nowSQ, true );
					
					// The second call predicts the mark for a hypothetical Player result after
					// nowSQ, using the cell left of nowSQ and the one below it. The left pair is
					// dropped once the streak has turned right and nowSQ is itself a Player cell.
					BigRoadSQ left = getLeftSQ2(nowSQ);
					if (preRow >= 1 && nowSQ.winner == preRightSQ.winner) {
						left = null;
						nextSQ = null;	
					} else {
						nextSQ = getNextSQ2( left );
					}
					ResultToBigEyeRoad ( left, nextSQ, nowSQ, preRightSQ, false ); //前の右の存在を初期化時指定して置く
			}
			
			// The small road compares two columns to the left and starts past index 12, which is
			// column 2 row 0.
			if (nowSQ.sqNum > 12 && jsonData.resultList[i].winner != "TIE") {
				
				BigRoadSQ preLeft = getLeftSQ2(preSQ);
				BigRoadSQ doublePreLeft = getLeftSQ2(preLeft);
				BigRoadSQ doubleLeft;
				if (preRow >= 2) {
					doublePreLeft = null;
					doubleLeft = null;	
				} else {
					doubleLeft = getNextSQ2(doublePreLeft);	
				}
				ResultToSmallRoad ( doublePreLeft, doubleLeft, preSQ , nowSQ, true );

				BigRoadSQ left = getLeftSQ2(nowSQ);
				doublePreLeft = getLeftSQ2(left);
				if (preRow >= 1 && nowSQ.winner == preRightSQ.winner) {
					doublePreLeft = null;
					doubleLeft = null;	
				} else {
					doubleLeft = getNextSQ2( doublePreLeft );	
				}
				ResultToSmallRoad ( doublePreLeft, doubleLeft, nowSQ, preRightSQ, false );
			}
			
			// The cockroach road compares three columns to the left and starts past index 18,
			// which is column 3 row 0.
			if (nowSQ.sqNum > 18 && jsonData.resultList[i].winner != "TIE") {
				
				BigRoadSQ preLeft = getLeftSQ2(preSQ);
				BigRoadSQ doublePreLeft = getLeftSQ2(preLeft);
				BigRoadSQ triplePreLeft = getLeftSQ2(doublePreLeft);
				BigRoadSQ tripleLeft;
				if (preRow >= 2) {
					triplePreLeft = null;
					tripleLeft = null;	
				} else {
					tripleLeft = getNextSQ2(triplePreLeft);	
				}
				ResultToCockroachRoad ( triplePreLeft, tripleLeft, preSQ , nowSQ, true );

				BigRoadSQ left = getLeftSQ2(nowSQ);
				doublePreLeft = getLeftSQ2(left);
				triplePreLeft = getLeftSQ2(doublePreLeft);
				if (preRow >= 1 && nowSQ.winner == preRightSQ.winner) {
					triplePreLeft = null;				
					tripleLeft = null;	
				} else {
					tripleLeft = getNextSQ2( triplePreLeft );	
				}
				ResultToCockroachRoad ( triplePreLeft, tripleLeft, nowSQ, preRightSQ, false );
			}



			// Ties do not advance pre or preSQ, so the derived comparisons always look back to the
			// last placed icon.
			if (jsonData.resultList[i].winner != "TIE") {
				pre = jsonData.resultList [i];
				preSQ = nowSQ;
			}	
        }
		
		//ロードしてからも描画する
		CreateBigEyeRoad ();
		CreateSmallRoad ();
		CreateCockroachRoad ();
	}

	GameObject ResultToBigRoad(GameResult result, bool tieShow) {

		//色を選ぶ
		if (isColorChange) {
			// The sprites are reloaded on every call, so a change to isColorChange shows on the
			// next rebuild. When it is false, the red and blue fields hold each other's files and
			// nextMark uses its alternate sprite.
			redCircle = Resources.Load<Sprite> ("Textures/scoreboard/redCircle");
			blueCircle = Resources.Load<Sprite> ("Textures/scoreboard/blueCircle");
			redDot = Resources.Load<Sprite> ("Textures/scoreboard/redDot");
			blueDot = Resources.Load<Sprite> ("Textures/scoreboard/blueDot");
			nextMark = Resources.Load<Sprite> ("Textures/scoreboard/nextMark");
		} else {
			redCircle = Resources.Load<Sprite> ("Textures/scoreboard/blueCircle");
			blueCircle = Resources.Load<Sprite> ("Textures/scoreboard/redCircle");
			redDot = Resources.Load<Sprite> ("Textures/scoreboard/blueDot");
			blueDot = Resources.Load<Sprite> ("Textures/scoreboard/redDot");
			nextMark = Resources.Load<Sprite> ("Textures/scoreboard/nextMark2");
		}

		// Returns null only when tieShow is false and the result is TIE. Any other call creates an
		// icon under PanelBigRoad (tieShow true) or PanelBigRoad2.
		if (tieShow || result.winner != "TIE") {
			GameObject iconIII = Instantiate(bigRoadIcon, Vector3.zero, transform.rotation) as GameObject;
			if (tieShow) {
				iconIII.transform.SetParent(GameObject.Find("PanelBigRoad").transform);
			} else if (result.winner != "TIE") {
				iconIII.transform.SetParent(GameObject.Find("PanelBigRoad2").transform);
			}

			if (isPreTableScene) {
				iconIII.transform.localScale = Vector3.one;
			}

			Image image = iconIII.gameObject.GetComponent<Image> ();
			Text text = iconIII.transform.FindChild ("Text").GetComponent<Text>();
			if (!isNumShow) {
				text.enabled = false;
			}
			
			switch ( result.winner )
			{
			case "Player" :
				if (result.myWin) {
					image.sprite = blueCircle;
				} else {
					image.sprite = blueCircle;
				}
				// The counters go up on both calls for each non-tie result, once from
				// CreateBigRoad and once from CreateBigRoad2. The texts, however, are written only
				// inside CreateBigRoad's loop.
				pNum++;
				break;
			case "Banker" :
				if (result.myWin) {
					image.sprite = redCircle;
				} else {
					image.sprite = redCircle;
				}
				bNum++;
				break;
			case "TIE" :
				if ( tieShow ) {
					if (result.myWin) {
						image.sprite = greenCircle;
					} else {
						image.sprite = greenCircle;
					}
				}
				// Ties are counted only when tieShow is true, because with tieShow false the
				// method returns before this point.
				tNum++;
                break;
			}
			text.text = result.winNum.ToString();
			if (isPreTableScene) {
				text.text = string.Empty;
			}

			// A natural on either side tints the number and is counted in nNum.
			if (result.isBankerNatural || result.isPlayerNatural) {
				text.color = new Color (0.9f, 0.5f, 0.5f);
				nNum++;
			}

			// Pair marks and their counters apply only when pairs are shown and not in the
			// pre-table scene, so ppNum and bpNum stay 0 otherwise.
			if(isPairShow && !isPreTableScene) {
				if (result.playerPair) {
					iconIII.transform.FindChild ("PpImage").GetComponent<Image> ().enabled = true;
					if (!isColorChange) {
						iconIII.transform.FindChild ("PpImage").GetComponent<Image> ().sprite = playerPairRev;
					}
					ppNum++;
				}
				if (result.bankerPair) {
					iconIII.transform.FindChild ("BpImage").GetComponent<Image> ().enabled = true;
					if (!isColorChange) {
						iconIII.transform.FindChild ("BpImage").GetComponent<Image> ().sprite = bankerPairRev;
					}
					bpNum++;
				}
			}

			return iconIII;
		}
		return null;
	}

	//ビッグアイのBIG or SMALLを決める
	public void ResultToBigEyeRoad(BigRoadSQ preLeft, BigRoadSQ left, BigRoadSQ pre, BigRoadSQ now, bool record) {
		// rightTF: does now repeat pre's winner? leftTF: does the left cell's column also reach
		// the row below? It is true when preLeft has a winner and so does left with the same
		// winner; when preLeft has a winner but left is empty, it is false; when preLeft has no
		// winner, it is always true. The mark is RED when rightTF and leftTF agree, otherwise
		// BLUE. Example: pre and now are both Banker; preLeft is Player and left is empty; true
		// versus false gives BLUE.
		string icon;
		bool leftTF;
		bool rightTF;
		//右を比較
		if (pre.winner == now.winner) {
			rightTF = true;
		} else {
			rightTF = false;
		}
		
		//左を比較
		if (preLeft != null) {
			if (preLeft.winner != null ) {
				if (left.winner != null) {  //ロードのたびに苦しまないように修正
					if (preLeft.winner == left.winner) {
						leftTF = true;
					} else {
						leftTF = false;
					}
				} else {
					leftTF = false;
				}
			} else {	//記事のサンプルコードにバグあり
				if (left.winner != null) {
					if (rightTF) {
						leftTF = true;
					} else {
						leftTF = true;
					}
				} else {
					leftTF = true;
				}
			}
			if (rightTF == leftTF) {
				icon = "RED";
			} else {
				icon = "BLUE";
			}
		} else {
			if (rightTF) {
				icon = "RED";
			} else {
				icon = "BLUE";
			}
		}
		
		if (record) {
			bigEyeIcons.Add(icon);
		} else {
			// For a prediction, the Player image gets the computed color and the Banker image the
			// opposite, since a Banker result would flip the repeat test.
			if ( icon == "RED" ) {
				pNextBigEyeImg.sprite = miniRedCircle;
				bNextBigEyeImg.sprite = miniBlueCircle;
			} else {
				pNextBigEyeImg.sprite = miniBlueCircle;
				bNextBigEyeImg.sprite = miniRedCircle;
			}
		}
	}
	
	/// <summary>
	/// Lays out the collected colors the same way the big road lays out winners: the same color
	/// continues down a column, a new color starts a new column. preIcon starts as "RED", and
	/// either color on the first pass lands on cell 0. Stops before placing in the last column
	/// (index 288 or more).
	/// </summary>
	public void CreateBigEyeRoad() {
		string preIcon = "RED";
		BigEyeRoadSQ nowSQ;
		int nowCol = 0;

		for (int i = 0; i < bigEyeIcons.Count; i++) {
			//ロードに収まらない場合打ち切る
			if (nowCol + 6 >= bigEyeRoadSQs.Length) {
				break;
			}
			GameObject iconIII = Instantiate (bigEyeRoadIcon, Vector3.zero, transform.rotation) as GameObject;
			iconIII.transform.SetParent (GameObject.Find ("PanelBigEyeRoad").transform);
			
			Image image = iconIII.gameObject.GetComponent<Image> ();
			if ( bigEyeIcons [i] == "RED" ) {
				image.sprite = miniRedCircle;
			} else {
				image.sprite = miniBlueCircle;
			}
			
			nowSQ = bigEyeRoadSQs [nowCol];
			if ( bigEyeIcons [i] == preIcon ){
				if (getBigEyeNextSQ (nowSQ).rowNum == 0 || getBigEyeNextSQ(nowSQ).iconColor != null) {
					nowCol = nowCol + 6;
					nowSQ = bigEyeRoadSQs [nowCol];
					// The sqNum + 1 check keeps the downward slide from reading past the end of
					// the 294 cells.
					while (nowSQ.sqNum + 1 < bigEyeRoadSQs.Length && getBigEyeNextSQ (nowSQ).rowNum != 0 && getBigEyeNextSQ (nowSQ).iconColor == null) {
						
						nowSQ = bigEyeRoadSQs [nowSQ.sqNum + 1];
						nowCol = nowSQ.sqNum;
					}
				} else {
					if (i > 0) {
						nowCol= nowCol + 1;
					}
					nowSQ = bigEyeRoadSQs [nowCol];
				}
			} else {
				nowSQ = getBigEyeRoadSQ (nowSQ.colNum + 1, 0);  //新しい次元の０(赤)にvertexを貼る　名前の通り
				if ( i != 0 ) {
					while (getBigEyeLeftSQ (nowSQ).iconColor == null) {
						nowSQ = getBigEyeLeftSQ (nowSQ);	//left to the border | red vertex
					}
				} else {
					nowSQ = bigEyeRoadSQs[0];
				}
				//カーソルを仮おきする
				nowCol = nowSQ.sqNum;
			}
			
			RectTransform _rectTransform = iconIII.GetComponent (typeof (RectTransform)) as RectTransform;
			_rectTransform.offsetMax = new Vector2 (0, 0);
			_rectTransform.offsetMin = new Vector2 (0, 0);

			Vector2 tmpAnchorMin = _rectTransform.anchorMin + nowSQ.anOffset;
			Vector2 tmpAnchorMax = _rectTransform.anchorMax + nowSQ.anOffset;
			
			_rectTransform.anchorMin = tmpAnchorMin;
			_rectTransform.anchorMax = tmpAnchorMax;
			
			//グラフ座標管理側の更新、1個前の情報を更新
			bigEyeRoadSQs[nowSQ.sqNum].iconColor = bigEyeIcons [i];

			preIcon = bigEyeIcons [i];
		}
	}

	//スモールロードのブルー or レッドを決める
	public void ResultToSmallRoad(BigRoadSQ doublePreLeft, BigRoadSQ doubleLeft, BigRoadSQ pre, BigRoadSQ now, bool record) {
		string icon;
		bool leftTF;
		bool rightTF;
		//右を比較
		if (pre.winner == now.winner) {
			rightTF = true;
		} else {
			rightTF = false;
		}
		
		//左を比較
		if (doublePreLeft != null) {
			if (doublePreLeft.winner != null ) {
				if (doubleLeft.winner != null) {  //ロードのたびに苦しまないように修正
					if (doublePreLeft.winner == doubleLeft.winner) {
						leftTF = true;
					} else {
						leftTF = false;
					}
				} else {
					leftTF = false;
				}
			} else {	//記事のサンプルコードにバグあり
				if (doubleLeft.winner != null) {
					if (rightTF) {
						leftTF = true;
					} else {
						leftTF = true;
					}
				} else {
					leftTF = true;
				}
			}
			if (rightTF == leftTF) {
				icon = "RED";
			} else {
				icon = "BLUE";
			}
		} else {
			if (rightTF) {
				icon = "RED";
			} else {
				icon = "BLUE";
			}
		}
		
		if (record) {
			smallRoadIcons.Add(icon);
		} else {
			if ( icon == "RED" ) {
				pNextSmallImg.sprite = miniRedDot;
				bNextSmallImg.sprite = miniBlueDot;
			} else {
				pNextSmallImg.sprite = miniBlueDot;
				bNextSmallImg.sprite = miniRedDot;
			}
		}
	}
	
	/// <summary>
	/// Same placement walk as CreateBigEyeRoad, applied to smallRoadIcons and drawn with dot
	/// sprites.
	/// </summary>
	public void CreateSmallRoad() {
		string preIcon = "RED";
		SmallRoadSQ nowSQ;
		int nowCol = 0;
		
		for (int i = 0; i < smallRoadIcons.Count; i++) {
			//ロードに収まらない場合打ち切る
			if (nowCol + 6 >= smallRoadSQs.Length) {
				break;
			}
			GameObject iconII = Instantiate (smallRoadIcon, Vector3.zero, transform.rotation) as GameObject;
			iconII.transform.SetParent (GameObject.Find ("PanelSmallRoad").transform);
			
			Image image = iconII.gameObject.GetComponent<Image> ();
			if ( smallRoadIcons [i] == "RED" ) {
				image.sprite = miniRedDot;
			} else {
				image.sprite = miniBlueDot;
			}
			
			nowSQ = smallRoadSQs [nowCol];
			if ( smallRoadIcons [i] == preIcon ){
				if (getSmallNextSQ (nowSQ).rowNum == 0 || getSmallNextSQ(nowSQ).iconColor != null) {
					nowCol = nowCol + 6;
					nowSQ = smallRoadSQs [nowCol];
					while (nowSQ.sqNum + 1 < smallRoadSQs.Length && getSmallNextSQ (nowSQ).rowNum != 0 && getSmallNextSQ (nowSQ).iconColor == null) {
						
						nowSQ = smallRoadSQs [nowSQ.sqNum + 1];
						nowCol = nowSQ.sqNum;
					}
				} else {
					if (i > 0) {
						nowCol= nowCol + 1;
					}
					nowSQ = smallRoadSQs [nowCol];
				}
			} else {
				nowSQ = getSmallRoadSQ (nowSQ.colNum + 1, 0);  //新しい次元の０(赤)にvertexを貼る　名前の通り
				if ( i != 0 ) {
					while (getSmallLeftSQ (nowSQ).iconColor == null) {
						nowSQ = getSmallLeftSQ (nowSQ);	//left to the border | red vertex
					}
				} else {
					nowSQ = smallRoadSQs[0];
				}
				//カーソルを仮おきする
				nowCol = nowSQ.sqNum;
			}
			
			RectTransform _rectTransform = iconII.GetComponent (typeof (RectTransform)) as RectTransform;
			_rectTransform.offsetMax = new Vector2 (0, 0);
			_rectTransform.offsetMin = new Vector2 (0, 0);
			
			Vector2 tmpAnchorMin = _rectTransform.anchorMin + nowSQ.anOffset;
			Vector2 tmpAnchorMax = _rectTransform.anchorMax + nowSQ.anOffset;
			
			_rectTransform.anchorMin = tmpAnchorMin;
			_rectTransform.anchorMax = tmpAnchorMax;
			
			//グラフ座標管理側の更新、1個前の情報を更新
			smallRoadSQs[nowSQ.sqNum].iconColor = smallRoadIcons [i];
			
			preIcon = smallRoadIcons [i];
		}
	}
	

	//コックローチロードの赤 or 青スラッシュを決める
	public void ResultToCockroachRoad(BigRoadSQ triplePreLeft, BigRoadSQ tripleLeft, BigRoadSQ pre, BigRoadSQ now, bool record) {
		string icon;
		bool leftTF;
		bool rightTF;
		//右を比較
		if (pre.winner == now.winner) {
			rightTF = true;
		} else {
			rightTF = false;
		}
		
		//左を比較
		if (triplePreLeft != null) {
			if (triplePreLeft.winner != null ) {
				if (tripleLeft.winner != null) {  //ロードのたびに苦しまないように修正
					if (triplePreLeft.winner == tripleLeft.winner) {
						leftTF = true;
					} else {
						leftTF = false;
					}
				} else {
					leftTF = false;
				}
			} else {	//記事のサンプルコードにバグあり
				if (tripleLeft.winner != null) {
					if (rightTF) {
						leftTF = true;
					} else {
						leftTF = true;
					}
				} else {
					leftTF = true;
				}
			}
			if (rightTF == leftTF) {
				icon = "RED";
			} else {
				icon = "BLUE";
			}
		} else {
			if (rightTF) {
				icon = "RED";
			} else {
				icon = "BLUE";
			}
		}

		if (record) {
			cockroachRoadIcons.Add(icon);
		} else {
			if ( icon == "RED" ) {
				pNextCockroachImg.sprite = redSlush;
				bNextCockroachImg.sprite = blueSlush;
			} else {
				pNextCockroachImg.sprite = blueSlush;
				bNextCockroachImg.sprite = redSlush;
			}
		}
	}
	
	/// <summary>
	/// Same placement walk as CreateBigEyeRoad, applied to cockroachRoadIcons and drawn with slash
	/// sprites.
	/// </summary>
	public void CreateCockroachRoad() {
		string preIcon = "RED";
		CockroachRoadSQ nowSQ;
		int nowCol = 0;
		
		for (int i = 0; i < cockroachRoadIcons.Count; i++) {
			//ロードに収まらない場合打ち切る
			if (nowCol + 6 >= cockroachRoadSQs.Length) {
				break;
			}
			GameObject iconIII = Instantiate (cockroachRoadIcon, Vector3.zero, transform.rotation) as GameObject;
			iconIII.transform.SetParent (GameObject.Find ("PanelCockroachRoad").transform);
			
			Image image = iconIII.gameObject.GetComponent<Image> ();
			if ( cockroachRoadIcons [i] == "RED" ) {
				image.sprite = redSlush;
			} else {
				image.sprite = blueSlush;
			}
			
			nowSQ = cockroachRoadSQs [nowCol];
			if ( cockroachRoadIcons [i] == preIcon ){
				if (getCockroachNextSQ (nowSQ).rowNum == 0 || getCockroachNextSQ(nowSQ).iconColor != null) {
					nowCol = nowCol + 6;
					nowSQ = cockroachRoadSQs [nowCol];
					while (nowSQ.sqNum + 1 < cockroachRoadSQs.Length && getCockroachNextSQ (nowSQ).rowNum != 0 && getCockroachNextSQ (nowSQ).iconColor == null) {
						
						nowSQ = cockroachRoadSQs [nowSQ.sqNum + 1];
						nowCol = nowSQ.sqNum;
					}
				} else {
					if (i > 0) {
						nowCol= nowCol + 1;
					}
					nowSQ = cockroachRoadSQs [nowCol];
				}
			} else {
				nowSQ = getCockroachRoadSQ (nowSQ.colNum + 1, 0);  //新しい次元の０(赤)にvertexを貼る　名前の通り
				if ( i != 0 ) {
					while (getCockroachLeftSQ (nowSQ).iconColor == null) {
						nowSQ = getCockroachLeftSQ (nowSQ);	//left to the border | red vertex
					}
				} else {
					nowSQ = cockroachRoadSQs[0];
				}
				//カーソルを仮おきする
				nowCol = nowSQ.sqNum;
			}
			
			RectTransform _rectTransform = iconIII.GetComponent (typeof (RectTransform)) as RectTransform;
			_rectTransform.offsetMax = new Vector2 (0, 0);
			_rectTransform.offsetMin = new Vector2 (0, 0);
			
			Vector2 tmpAnchorMin = _rectTransform.anchorMin + nowSQ.anOffset;
			Vector2 tmpAnchorMax = _rectTransform.anchorMax + nowSQ.anOffset;
			
			_rectTransform.anchorMin = tmpAnchorMin;
			_rectTransform.anchorMax = tmpAnchorMax;
			
			//グラフ座標管理側の更新、1個前の情報を更新
			cockroachRoadSQs[nowSQ.sqNum].iconColor = cockroachRoadIcons [i];
			
			preIcon = cockroachRoadIcons [i];
		}
	}

	GameObject ResultToBreadRoad(GameResult result) { 
			// Each bead shows a white letter (P, B or T) on a colored dot. Pair marks here depend
			// only on the result, not on isPairShow.
			GameObject breadIcon = Instantiate(breadRoadIcon, Vector3.zero, transform.rotation) as GameObject;
			breadIcon.transform.SetParent(GameObject.Find("PanelBreadRoad").transform);
			
			Image image = breadIcon.gameObject.GetComponent<Image> ();
			Text text = breadIcon.transform.FindChild ("Text").GetComponent<Text>();
			text.color = new Color (1, 1, 1);
			
			switch ( result.winner ) {
			case "Player" :
				image.sprite = blueDot;
				text.text = "P";
				break;
			case "Banker" :
				image.sprite = redDot;
				text.text = "B";
				break;
			case "TIE" :
				image.sprite = greenDot;
				text.text = "T";
				break;
			}

			if (result.playerPair) {
				breadIcon.transform.FindChild ("PpImage").GetComponent<Image> ().enabled = true;
				if (!isColorChange) {
					breadIcon.transform.FindChild ("PpImage").GetComponent<Image> ().sprite = playerPairRev;
				}
			}
			if (result.bankerPair) {
				breadIcon.transform.FindChild ("BpImage").GetComponent<Image> ().enabled = true;
				if (!isColorChange) {
					breadIcon.transform.FindChild ("BpImage").GetComponent<Image> ().sprite = bankerPairRev;
				}
			}
			return breadIcon;
	}

	//初期化
	public void ClearBoards() { 
		// Rebuilding the cell objects clears every winner, icon and iconColor, and recomputes
		// offsets for the current screen size. Unity's Destroy takes effect at the end of the
		// frame, so the old icons still exist until then.
		InitBigRoadSQs (bigRoadSQs);
		InitBigRoadSQs (bigRoadSQs2);
		InitBigEyeRoadSQs ();
		InitSmallRoadSQs ();
		InitCockroachRoadSQs ();
		InitBreadRoadSQs ();

		foreach (Transform n in GameObject.Find("PanelBigRoad").transform) {
            GameObject.Destroy(n.gameObject);
		}

		foreach (Transform n in GameObject.Find("PanelBigRoad2").transform) {
            GameObject.Destroy(n.gameObject);
		}

		foreach (Transform n in GameObject.Find("PanelBigEyeRoad").transform) {
            GameObject.Destroy(n.gameObject);
		}
		bigEyeIcons.Clear ();
		
		foreach (Transform n in GameObject.Find("PanelSmallRoad").transform) {
            GameObject.Destroy(n.gameObject);
		}
		smallRoadIcons.Clear ();
		
		foreach (Transform n in GameObject.Find("PanelCockroachRoad").transform) {
            GameObject.Destroy(n.gameObject);
		}
		cockroachRoadIcons.Clear ();

		foreach (Transform n in GameObject.Find("PanelBreadRoad").transform) {
			GameObject.Destroy(n.gameObject);
		}


		// Counters are reset only here, so without ClearBoards a rebuild would add onto the old
		// totals.
		pNum = 0;
		bNum = 0;
		tNum = 0;
		nNum = 0;
		ppNum = 0;
		bpNum = 0;
	}

	public void CreateBoards() {
		// CreateBigRoad runs first and writes the right-side texts. CreateBigRoad2 then collects
		// the derived colors and draws those roads.
		CreateBigRoad ();
		CreateBigRoad2 ();
	}

	//MenuUIから受け取る
	private MenuUI menuUI;

	//DataJSON
	private DataToJson jsonData;

	/// <summary>
	/// Runs before Start, so isColorChange still has its static value here rather than the saved
	/// one. ResultToBigRoad reloads the red and blue sprites on every call, which keeps them in
	/// step.
	/// </summary>
	void Awake() {
		
		//色を選ぶ
		if (isColorChange) {
			redCircle = Resources.Load<Sprite> ("Textures/scoreboard/redCircle");
			blueCircle = Resources.Load<Sprite> ("Textures/scoreboard/blueCircle");
			redDot = Resources.Load<Sprite> ("Textures/scoreboard/redDot");
			blueDot = Resources.Load<Sprite> ("Textures/scoreboard/blueDot");
		} else {
			redCircle = Resources.Load<Sprite> ("Textures/scoreboard/blueCircle");
			blueCircle = Resources.Load<Sprite> ("Textures/scoreboard/redCircle");
			redDot = Resources.Load<Sprite> ("Textures/scoreboard/blueDot");
			blueDot = Resources.Load<Sprite> ("Textures/scoreboard/redDot");
		}

		bigRoadIcon = Resources.Load("Prefab/ScoreBoard/BigRoadIcon") as GameObject;
		
		greenDot = Resources.Load<Sprite> ("Textures/scoreboard/greenDot");
		greenCircle = Resources.Load<Sprite> ("Textures/scoreboard/greenCircle");
		
		miniRedCircle = Resources.Load<Sprite> ("Textures/scoreboard/miniRedCircle");
		miniBlueCircle = Resources.Load<Sprite> ("Textures/scoreboard/miniBlueCircle");
		bigEyeRoadIcon = Resources.Load ("Prefab/ScoreBoard/BigEyeRoadIcon") as GameObject;
		
		miniRedDot = Resources.Load<Sprite> ("Textures/scoreboard/miniRedDot");
		miniBlueDot = Resources.Load<Sprite> ("Textures/scoreboard/miniBlueDot");
		smallRoadIcon = Resources.Load("Prefab/ScoreBoard/SmallRoadIcon") as GameObject;
		
		redSlush = Resources.Load<Sprite> ("Textures/scoreboard/redSlush");
		blueSlush = Resources.Load<Sprite> ("Textures/scoreboard/blueSlush");
		cockroachRoadIcon = Resources.Load ("Prefab/ScoreBoard/CockroachRoadIcon") as GameObject;
		
		breadRoadIcon = Resources.Load ("Prefab/ScoreBoard/BreadRoadIcon") as GameObject;

		playerPairRev = Resources.Load<Sprite> ("Textures/scoreboard/playerPair_rev");
		bankerPairRev = Resources.Load<Sprite> ("Textures/scoreboard/bankerPair_rev");

	}
	
	//初期化
	void Start() {

		// GameObject.Find only finds active objects, so every named canvas, image and text must be
		// active when Start runs; HideBoard then disables the canvases.
		boadCanvas = GameObject.Find ("BoardCanvas").GetComponent<Canvas> ();
		BigRoadCanvas = GameObject.Find ("CanvasBigRoad").GetComponent<Canvas> ();
		BigRoadCanvas2 = GameObject.Find ("CanvasBigRoad2").GetComponent<Canvas> ();
		BigEyeRoadCanvas = GameObject.Find ("CanvasBigEyeRoad").GetComponent<Canvas> ();
		SmallRoadCanvas = GameObject.Find ("CanvasSmallRoad").GetComponent<Canvas> ();
		CockroachRoadCanvas = GameObject.Find ("CanvasCockroachRoad").GetComponent<Canvas> ();
		NextMarkCanvas = GameObject.Find ("CanvasNextMark").GetComponent<Canvas> ();
		BreadRoadCanvas = GameObject.Find ("CanvasBreadRoad").GetComponent<Canvas> ();
		RightSideCanvas = GameObject.Find ("CanvasRightSide").GetComponent<Canvas> ();
		
		pNextBigEyeImg = GameObject.Find ("pNextBigEyeImg").GetComponent<Image>();
		pNextSmallImg = GameObject.Find ("pNextSmallImg").GetComponent<Image>();
		pNextCockroachImg = GameObject.Find ("pNextCockroachImg").GetComponent<Image>();
		
		bNextBigEyeImg = GameObject.Find ("bNextBigEyeImg").GetComponent<Image>();
		bNextSmallImg = GameObject.Find ("bNextSmallImg").GetComponent<Image>();
		bNextCockroachImg = GameObject.Find ("bNextCockroachImg").GetComponent<Image>();
		
		gameNumTX = GameObject.Find("gameNumTX").GetComponent<Text>();
		boardLabelP = GameObject.Find ("BoardLabel_P").GetComponent<Text> ();
		boardLabelB = GameObject.Find ("BoardLabel_B").GetComponent<Text> ();
		boardLabelPP = GameObject.Find ("BoardLabel_PP").GetComponent<Text> ();
		boardLabelBP = GameObject.Find ("BoardLabel_BP").GetComponent<Text> ();
		pNumTX = GameObject.Find ("pNumTX").GetComponent<Text> ();
		bNumTX = GameObject.Find ("bNumTX").GetComponent<Text> ();
		tNumTX = GameObject.Find ("tNumTX").GetComponent<Text> ();
		nNumTX = GameObject.Find ("nNumTX").GetComponent<Text> ();
		ppNumTX = GameObject.Find ("ppNumTX").GetComponent<Text> ();
		bpNumTX = GameObject.Find ("bpNumTX").GetComponent<Text> ();
		
		totalResultPanel = GameObject.Find ("PanelRightSideOver");

		// Each flag is only overwritten when its key exists; otherwise it keeps its static value,
		// which may have been set earlier in the session.
		if ( PlayerPrefs.HasKey ("PAIR") ) {
			if ( PlayerPrefs.GetInt ("PAIR") == 1 ) {
				isPairShow = true;
			} else {
				isPairShow = false;
			}
		}
		if ( PlayerPrefs.HasKey ("AUTO") ) {
			if ( PlayerPrefs.GetInt ("AUTO") == 1 ) {
				isAutoBoardShow = true;
			} else {
				isAutoBoardShow = false;
			}
		}
		if ( PlayerPrefs.HasKey ("NUMSHOW") ) {
			if ( PlayerPrefs.GetInt ("NUMSHOW") == 1 ) {
				isNumShow = true;
			} else {
				isNumShow = false;
			}
		}
		if ( PlayerPrefs.HasKey ("COLOR") ) {
			if ( PlayerPrefs.GetInt ("COLOR") == 1 ) {
				isColorChange = true;
			} else {
				isColorChange = false;
			}
		}

		HideBoard();

		//boardTypeを初期化する
		initSelectBoardType ();
				
		//それぞれの保持インスタンスを格納する
		if ( isPreTableScene ) {
			// The data source depends on the scene: the room-select object's child in the
			// pre-table scene, otherwise the game controller.
			jsonData = GameObject.Find ("Q_RoomSelect").GetComponentInChildren<DataToJson> ();
		} else {
			jsonData = GameObject.Find ("GameControler").GetComponent<DataToJson> ();	
		}
		menuUI = GameObject.Find ("Setting").GetComponent<MenuUI> ();
		
		//値を初期化する
		ClearBoards();

		CreateBoards ();

	}
	
	//JSON初期化
	public void DataDelete() {
		// Finds the data source on first use if Start has not set it yet. Only the stored data is
		// deleted; the drawn boards stay until the next ClearBoards and CreateBoards.
		if ( jsonData == null ) {
			jsonData = GameObject.Find ("GameControler").GetComponent<DataToJson> ();	
		}
		jsonData.DataDelete ();
	}
}

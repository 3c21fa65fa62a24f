/*
 * Lets the player drag a bet area's chip stack to move or clear that bet during the BET state.
 * OnMouseDrag follows the pointer across the "DragCoin" layer. On release, OnMouseUp reads the
 * contact flags that other components set on the five areas and five draggables, then either
 * returns the stake (betClear), moves it to the first eligible touched area (bet), or snaps back.
 * It changes the shared BaccaratControl state: the first user's betTable, holdMoney, nowTurnMoney
 * and the preBetTableOne log. It then resets every contact flag so the next drop starts clean.
 */
using UnityEngine;

public class DraggableReBet : MonoBehaviour
{
    private Vector3 screenPoint;
    private Vector3 offset;
    /// <summary>
    /// Where the stack sits at Start; every reset and refusal snaps back here.
    /// </summary>
    Vector3 initPoint;
    BaccaratControl baccara;
    /// <summary>
    /// Vector3.zero means no drag has started; OnMouseUp restores it so the next drag takes its own
    /// first hit point.
    /// </summary>
    Vector3 clickStartPos = Vector3.zero;

    JudgeDraggableCoin P_area;
    JudgeDraggableCoin B_area;
    JudgeDraggableCoin Tie;
    JudgeDraggableCoin Pp;
    JudgeDraggableCoin Bp;
    JudgeDraggableCoin myArea;

    TouchScript[] draggables;

    bool copyIsContactArea;

    /// <summary>
    /// Re-run on every release as well as at Start. The area references are looked up by object
    /// name, and the draggables array is filled only while it is still null.
    /// </summary>
    void InitComponent()
    {
		myArea=gameObject.GetComponent<JudgeDraggableCoin> ();
        P_area = GameObject.Find("P_area").GetComponent<JudgeDraggableCoin>();
        B_area = GameObject.Find("B_area").GetComponent<JudgeDraggableCoin>();
        Tie = GameObject.Find("TIE_area").GetComponent<JudgeDraggableCoin>();
        Pp = GameObject.Find("PP_area").GetComponent<JudgeDraggableCoin>();
        Bp = GameObject.Find("BP_area").GetComponent<JudgeDraggableCoin>();


        if (draggables == null)
        {

            draggables = new TouchScript[5];

            draggables[0] = GameObject.Find("Draggable1").GetComponent<TouchScript>();
            draggables[1] = GameObject.Find("Draggable2").GetComponent<TouchScript>();
            draggables[2] = GameObject.Find("Draggable3").GetComponent<TouchScript>();
            draggables[3] = GameObject.Find("Draggable4").GetComponent<TouchScript>();
            draggables[4] = GameObject.Find("Draggable5").GetComponent<TouchScript>();

        }
    }

    // Use this for initialization
    void Start()
    {

        initPoint = transform.position;
		baccara = GameObject.Find ("GameControler").GetComponent<BaccaratControl> ();

        InitComponent();
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    // Collision
    void OnCollisionStay(Collision col)
    {
		
        if (Input.GetMouseButtonDown(0))
        {

        }

        if (Input.GetMouseButton(0))
        {

        }

        if (Input.GetMouseButtonUp(0))
        {

        }
    }
	/// <summary>
	/// Turns off this area's own JudgeDraggableCoin for the drag; OnMouseUp turns it back on and
	/// clears its flag.
	/// </summary>
	void OnMouseDown(){
        myArea.enabled = false; 
        
	}

    void OnMouseDrag()
    {
		
        // The stack follows the pointer only while betting is open; in any other state it is
        // pinned to its start point.
        if (baccara.state == BaccaratControl.GameState.BET)
        {
			RaycastHit hit ;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

            // Only colliders on the "DragCoin" layer within 100 units are hit, so the stack slides
            // over that surface and not over other objects.
            int layerMask = 1 << LayerMask.NameToLayer("DragCoin") ;
            if (Physics.Raycast(ray, out hit,100, layerMask))
            {
					

                if (clickStartPos == Vector3.zero)
                {
                    clickStartPos = hit.point;
                }

                var differenceValue = clickStartPos - hit.point;
                // Moves only when the hit point changed since the last frame. Height is pinned to
                // 0.021 so the stack stays on the table plane whatever the hit's y.
                if (Mathf.Abs(differenceValue.sqrMagnitude) > 0)
                {
                    transform.position = hit.point;
                    transform.position = new Vector3(transform.position.x, 0.021f, transform.position.z);
                }
                clickStartPos = hit.point;
            }
			

			
		}
		else {
			transform.position = initPoint;
		}
    }
    
    //chip初期位置に戻す
    public void ChipRerease()
    {
        // Lerp with t = 1 returns initPoint exactly, so this is an instant snap. All area and
        // draggable contact flags are then cleared and each draggable is repositioned.
        transform.position = Vector3.Lerp(transform.position, initPoint, 1f);


        if (P_area != null)
        {
            P_area.isContactArea = false;  
        }

        if (B_area != null)
        {
            B_area.isContactArea=false;
        }

        if (Tie != null)
        {
            Tie.isContactArea= false;
        }


        if (Pp != null)
        {
            Pp.isContactArea = false;
        }


        if (Bp != null)
        {
            Bp.isContactArea=false;
        }

        for (int i = 0; i < draggables.Length; i++)
        {
           draggables[i].isContactArea=false;
            draggables[i].PositionReset();
        }
    }


	void OnMouseUp()
    {
        clickStartPos = Vector3.zero;

        myArea.enabled = true;

        myArea.isContactArea = false;

        // True if any draggable chip is touching the dropped stack; that case takes priority over
        // every area.
        bool isContactArea = false;
        for (int i = 0; i < draggables.Length; i++)
        {
            if (draggables[i] != null)
            {
                if (draggables[i].isContactArea)
                {
                    isContactArea = true;
                    break;
                }
            }
        }

        if (baccara.state == BaccaratControl.GameState.BET)
        {
            InitComponent();

            if (isContactArea)
            {
                betClear();
            }//chip置く場所が、chipかたまりの上だったら、元の場所に戻す

           
            else{
                //インシュランス賭けができない
                if (P_area != null && P_area.isContactArea && ((gameObject.name != "TIE_area" && gameObject.name != "PP_area" && gameObject.name != "BP_area") || baccara.userScripts[0].betTable["Banker"] <= 0))
                {
                    bet(P_area.gameObject);
                }
                //インシュランス賭けができない
                else if (B_area != null && B_area.isContactArea && ((gameObject.name != "TIE_area" && gameObject.name != "PP_area" && gameObject.name != "BP_area") || baccara.userScripts[0].betTable["Player"] <= 0))
                {
                    bet(B_area.gameObject);
                }
                else if (Tie != null && Tie.isContactArea)
                {
                    bet(Tie.gameObject);
                }

                else if (Pp != null && Pp.isContactArea)
                {
                    bet(Pp.gameObject);
                }
                else if (Bp != null && Bp.isContactArea)
                {
                    bet(Bp.gameObject);
                }
                else
                {
                    transform.position = Vector3.Lerp(transform.position, initPoint, 1f);
                }




            }

            // Clears every area and draggable flag after the decision so stale trigger state
            // cannot steer the next drop.
            if (P_area != null)
            {
                P_area.isContactArea = false;
            }

            if (B_area != null)
            {
                B_area.isContactArea = false;
            }

            if (Tie != null)
            {
                Tie.isContactArea = false;
            }


            if (Pp != null)
            {
                Pp.isContactArea = false;
            }


            if (Bp != null)
            {
                Bp.isContactArea = false;
            }

            for (int i = 0; i < draggables.Length; i++)
            {
                draggables[i].isContactArea = false;
            }
        }
    }

    /// <summary>
    /// Moves this area's whole stake onto obj's bet, keyed by tag, as long as the combined stake
    /// stays within the table maximum.
    /// </summary>
    void bet(GameObject obj)
    {
        Debug.Log("bet "+obj.name);

        //長押しし過ぎてMAXをこえたストックを、->に行ったときの処理

		long max = TableControl.tens* TableControl.TENS_FACTOR;
		// Example: with a max of 1000, a target holding 600 and this area holding 500, the sum is
		// 1100, so the stack snaps back and nothing changes. At exactly 1000 the move goes ahead
		// with the judge sound, vibration and table shake.
		long sum =baccara.userScripts [0].betTable [obj.tag] + baccara.userScripts [0].betTable [gameObject.tag];

        if (sum > max)
        {
			transform.position = Vector3.Lerp(transform.position, initPoint, 1f);
            return;
        }

        if (sum == max)
        {
            //Effect
			if(MenuUI.isSound){
				SoundControl.ButtonSE.PlayOneShot(SoundControl.JudgeSE.clip);
			}
			if(MenuUI.isVib){
				Handheld.Vibrate();
			}
			baccara.StartCoroutine("TableShake");
       
            
        }
		else
		{
			if(MenuUI.isSound){
				SoundControl.ButtonSE.PlayOneShot(SoundControl.BetSE.clip);
			}
        
		}

        // Three entries are appended in a fixed order: this tag with 0, the target tag with the
        // moved amount, then an "Exchange" marker.
        baccara.preBetTableOne.Add(new BetLog(gameObject.tag, 0));

        baccara.preBetTableOne.Add(new BetLog(obj.tag, baccara.userScripts[0].betTable[gameObject.tag]));
        baccara.preBetTableOne.Add(new BetLog("Exchange", 0));

		baccara.userScripts [0].betTable [obj.tag] += baccara.userScripts [0].betTable [gameObject.tag];

        foreach (Transform child in gameObject.transform)
        {

            if (child.gameObject.GetPhotonView().isMine)
            {

            }

        }


        //ベットテーブル、UIの更新
		if (gameObject.name == "P_area")
        {

            baccara.InitPlayerBetTable();
        }
        else if (gameObject.name == "B_area")
        {
            baccara.InitBankerBetTable();


        }
        else if (gameObject.name == "TIE_area")
        {
            baccara.InitTIEBetTable();
        }
        else if (gameObject.name == "PP_area")
        {
            baccara.InitPPBetTable();
        }
        else if (gameObject.name == "BP_area")
        {
            baccara.InitBPBetTable();
        }
		//ベット場所に合わせて、スタックを積む
		baccara.ReStack ();

        obj.GetComponent<JudgeDraggableCoin>().isContactArea=false;

        //ベットするとdrag chip戻す
        transform.position = initPoint;
    }

    //ベットテーブルを0に戻す
    void betClear()
    {
        Debug.LogWarning(gameObject.tag);
		if(MenuUI.isSound){
			SoundControl.BetSE.PlayOneShot(SoundControl.BetSE.clip);
		}
        baccara.preBetTableOne.Add(new BetLog(gameObject.tag, -baccara.userScripts[0].betTable[gameObject.tag]));


        baccara.userScripts[0].holdMoney += baccara.userScripts[0].betTable[gameObject.tag];

        baccara.nowTurnMoney+= baccara.userScripts[0].betTable[gameObject.tag];

        baccara.userScripts[0].betTable[gameObject.tag] = 0;
        baccara.ReStack();

        transform.position = initPoint;
    }

}

/*
 * Drives the squeeze reveal of one card under mouse input and mirrors it to other players through
 * Photon RPCs. OnMouseDown records the grab offset and tilt direction. OnMouseDrag then either
 * scrubs the card's Animator through SqueezeAnime (Anime mode) or moves the object through
 * SqueezeSlide (Slide mode). OnMouseUp freezes the animation or, after a short press, runs
 * SqueezeClick to rotate the card. Update sends the Animator state to others on frames with input
 * and completes a squeeze whose clip has reached its end. Completion clears a DealControl squeeze
 * flag and may broadcast SqueezeOpen, and ChangeTexture swaps the shown texture.
 */
using UnityEngine;

public class CardTap : MonoBehaviour {
	/// <summary>
	/// Set while the card can still be squeezed and cleared when its animation or slide finishes;
	/// Update only syncs and finalizes while this and isMine are both true.
	/// </summary>
	public bool isUse;
	public bool isStand = true;
	public bool isFace;
	public bool isDealer;
	private Vector3 defPos;
	private Vector3 screenPoint;
	/// <summary>
	/// Card position minus the pointer's world point at grab time. SqueezeSlide adds it back so the
	/// card keeps its grip point instead of jumping to the pointer.
	/// </summary>
	private Vector3 offset;
	public  bool isMine;
	private bool isTiltAnime;
	private Vector3 inputPre;
	private float clickTime;
	/// <summary>
	/// Set by every pointer event and cleared each Update, so SyncMotion is sent only on frames
	/// that had input.
	/// </summary>
	private bool isMoveByTouch;
	
	private const float SLIDE_COMPLETE_POS_X = 0.25f;			// 完了とされるスライド距離X
	private const float SLIDE_COMPLETE_POS_Z = 0.35f;			// 完了とされるスライド距離Z
	private const float ANIME_TILT_TOUCH_RANGE = 0.35f;			// タッチが横かどうかの判定距離
	private const float ANIME_DRAG_SPEED_DEF = 0.09f;			// 下降時のスピード係数（基礎）
	
	[HideInInspector] public Animator animator; 				// アニメーター参照
	private PhotonView photonView;								// フォトンビュー参照
	
	
	void Start ()
	{
		defPos = transform.position;
		// Animator
		animator = gameObject.GetComponent<Animator>();
		// Speed 0 holds the squeeze clip still; only SqueezeAnime and MotionClear set it moving.
		animator.speed = 0;
		
		photonView = GameObject.Find("GameControler").GetPhotonView ();
	}
	void Update ()
	{
		if(isUse && isMine){
			if(isMoveByTouch){
				photonView.RPC("SyncMotion", PhotonTargets.Others, gameObject.name
				               , animator.speed, animator.GetInteger("motionID"), isFace
				               , animator.GetCurrentAnimatorStateInfo(0).nameHash
				               , animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
			}
			isMoveByTouch = false;
			// Completion is detected here once normalizedTime reaches 1. Past the 0.8 mark
			// SqueezeAnime plays on at speed 1 and disables the collider, so no further drag
			// events arrive to finish the squeeze.
			if(animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1){
				isUse = false;
				// The second squeeze flag is cleared first. Only when it is already clear does the
				// first flag drop and SqueezeOpen go out, buffered so players who join later also
				// receive it.
				if(DealControl.isSqueezeDo2){
					DealControl.isSqueezeDo2 = false;
				}else{
					DealControl.isSqueezeDo1 = false;
					photonView.RPC("SqueezeOpen", PhotonTargets.AllBuffered);
				}
			}
		}
	}
	
	public void SqueezeClick(){
		
		// The dealer's card is turned over with a half-second iTween rotation: Z 180, plus Y 90
		// when not upright. The same angle is sent to the others, and the collider is disabled so
		// the card takes no more taps.
		if(isDealer){
			if(SqueezeTypeController.settingType == SqueezeType.Anime){
				if(isStand){
					iTween.RotateTo(gameObject, new Vector3(0.0f, 0.0f, 180.0f), 0.5f);
					photonView.RPC("SetRotate", PhotonTargets.Others, gameObject.name, new Vector3(0.0f, 0.0f, 180.0f));
				}else{
					iTween.RotateTo(gameObject, new Vector3(0.0f, 90.0f, 180.0f), 0.5f);
					photonView.RPC("SetRotate", PhotonTargets.Others, gameObject.name, new Vector3(0.0f, 90.0f, 180.0f));
				}
				
				collider.enabled = false;
				ChangeTexture(gameObject);
			}
		}else if(isMine && isUse){
			// Restarts the current Animator state at time 0, dropping any partial squeeze before
			// the card is turned.
			AnimatorStateInfo animationInfo = animator.GetCurrentAnimatorStateInfo(0);
			animator.Play(animationInfo.nameHash, 0, 0.0f);
			
			if(SqueezeTypeController.settingType == SqueezeType.Anime){
				// An upright card turns to Y 90 and clears isStand, and a sideways card turns back
				// to Y 0 and sets it, so successive taps alternate the stance.
				if(isStand){
					iTween.RotateTo(gameObject, new Vector3(0.0f, 90.0f, 0.0f), 0.5f);
					photonView.RPC("SetRotate", PhotonTargets.Others, gameObject.name, new Vector3(0.0f, 90.0f, 0.0f));
					isStand = false;
				}else{
					iTween.RotateTo(gameObject, new Vector3(0.0f, 0.0f, 0.0f), 0.5f);
					photonView.RPC("SetRotate", PhotonTargets.Others, gameObject.name, new Vector3(0.0f, 0.0f, 0.0f));
					isStand = true;
				}
			}
		}
	}
	
	
	
	//マウスをクリックしている時
	void OnMouseDown(){
		isMoveByTouch = true;
		screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
		
		// 閾値以上なら傾き判定
		if(offset.sqrMagnitude >= 0.1225f){
			// 0.1225 is ANIME_TILT_TOUCH_RANGE squared (0.35 × 0.35), compared with sqrMagnitude
			// to avoid a square root. Both branches reduce to offset.x > 0, so an offset.x of 0.2
			// selects the tilted motion in either stance. Below the threshold the previous value
			// is kept.
			isTiltAnime = (isStand && offset.x > 0) || (!isStand && offset.x > 0);
		}
		inputPre = Input.mousePosition;
	}
	//クリック終了時
	void OnMouseUp(){
		isMoveByTouch = true;
		if(collider.enabled){
			animator.speed = 0;
		}
		// Drag time under 0.1 seconds counts as a tap. OnMouseDrag runs every frame the button is
		// held, so clickTime measures the hold length.
		if(clickTime < 0.1f){
			SqueezeClick();
		}
		clickTime = 0;
	}
	//Drugしている時
	void OnMouseDrag () {
		isMoveByTouch = true;
		// 換牌方法が新しいとき
		if(SqueezeTypeController.settingType == SqueezeType.Anime && isUse && !isFace)
		{
			// Anime mode scrubs only while the card is in use and still face-down. Slide mode
			// moves the object regardless of isUse, which only gates the position RPC.
			SqueezeAnime();
		}
		// 換牌方法が古いとき
		if(SqueezeTypeController.settingType == SqueezeType.Slide){
			SqueezeSlide();
		}
		clickTime += Time.deltaTime;
	}
	
	// 換牌アニメーション
	private void SqueezeAnime(){
		// アニメーション設定
		if(isStand && isTiltAnime)
		{
			// Motion IDs: upright uses 1 plain and 3 tilted; sideways uses 2 plain and 4 tilted.
			animator.SetInteger("motionID", 3);
		}
		else if(isStand && !isTiltAnime)
		{
			animator.SetInteger("motionID", 1);		
		}
		else if(!isStand && isTiltAnime)
		{
			animator.SetInteger("motionID", 4);
		}
		else if(!isStand && !isTiltAnime)
		{
			animator.SetInteger("motionID", 2);		
		}
		
		// Moving the pointer up 10 pixels gives inputDiff.y -10, which plays the clip forward.
		// Tilted mode averages both axes, so moving 6 left and 4 up gives (6 - 4) / 2 = 1.
		Vector3 inputDiff = inputPre - Input.mousePosition;
		float tiltVal = 0;
		if(isTiltAnime){
			tiltVal = (inputDiff.x + inputDiff.y) / 2;
		}else{
			tiltVal = inputDiff.y;
		}
		
		// Both stances auto-finish past 0.8. Sideways cards scrub slightly faster, at 0.10 per
		// pixel instead of 0.09.
		float maxTimeRate = isStand? 0.8f : 0.8f;
		float dragSpeedOffset = ANIME_DRAG_SPEED_DEF;
		if(!isStand){
			dragSpeedOffset += 0.01f;
		}
		
		AnimatorStateInfo animatorInfo;
		animatorInfo = animator.GetCurrentAnimatorStateInfo(0);
		// complete
		if(animatorInfo.normalizedTime >= 1 )
		{
			// Final state: the card is frozen, locked and shown face up, and the finished Animator
			// state is sent to the others.
			animator.speed = 0;
			isUse = false;
			collider.enabled = false;
			isFace = true;
			ChangeTexture(gameObject);
			if(DealControl.isSqueezeDo2){
				DealControl.isSqueezeDo2 = false;
			}else{
				DealControl.isSqueezeDo1 = false;
				photonView.RPC("SqueezeOpen", PhotonTargets.AllBuffered);
			}
			photonView.RPC("SyncMotion", PhotonTargets.Others, gameObject.name, animator.speed, animator.GetInteger("motionID")
			               , isFace, animator.GetCurrentAnimatorStateInfo(0).nameHash, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
		}
		else
		{
			animatorInfo = animator.GetCurrentAnimatorStateInfo(0);
			// Past 80% the face texture is swapped and the clip plays on at speed 1; with the
			// collider off, Update completes it.
			if(animatorInfo.normalizedTime > maxTimeRate)
			{
				ChangeTexture(gameObject);
				animator.speed = 1;
				collider.enabled = false;
			}
			else if(tiltVal <= -1)
			{
				// For example, tiltVal -10 on an upright card gives speed 0.09 × 10 = 0.9.
				animator.speed = dragSpeedOffset * Mathf.Abs(tiltVal);
			}
			else if(tiltVal >= 1)
			{
				// Movement the other way rewinds at the same rate, but holds at time 0 instead of
				// running below it.
				if(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0)
				{
					animator.speed = -dragSpeedOffset * Mathf.Abs(tiltVal);
				}else{
					animator.speed = 0;
				}
			}
			else
			{
				// Deltas under one pixel in either direction hold the current frame.
				animator.speed = 0;
			}
		}
		inputPre = Input.mousePosition;
	}
	
	// 換牌アニメーションをクリアする
	public void MotionClear(){
		// Forces the reveal only for an Anime-mode card that has started a motion and is still
		// face-down. It flips the face, plays the clip on at speed 1 and syncs the others.
		if(SqueezeTypeController.settingType == SqueezeType.Anime 
		   && animator != null 
		   && animator.GetInteger("motionID") != 0
		   && !isFace)
		{
			isFace = true;
			ChangeTexture(gameObject);
			animator.speed = 1;
			photonView.RPC("SyncMotion", PhotonTargets.Others, gameObject.name, animator.speed, animator.GetInteger("motionID")
			               , isFace, animator.GetCurrentAnimatorStateInfo(0).nameHash, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
		}
	}
	
	// 換牌スライド
	private void SqueezeSlide(){
		Vector3 cardpos = Camera.main.WorldToScreenPoint(transform.position);
		Vector3 curScreenPoint, curPosition;
		// The pointer is projected at the card's own screen depth and the grab offset is added. Y
		// is kept so the object slides flat on its plane.
		curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, cardpos.z);
		curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
		curPosition.y = transform.position.y;
		transform.position = curPosition;
		if(isUse){
			photonView.RPC("SetPosition", PhotonTargets.Others, gameObject.name, transform.localPosition);
		}
		
		// フィニッシュ判定
		Vector3 diffPos = transform.position - defPos;
		// Finishes when the object has moved more than 0.25 on X or 0.35 on Z from defPos; a
		// sideways move of 0.3 alone is enough.
		if(Mathf.Abs(diffPos.x) > SLIDE_COMPLETE_POS_X ||
		   Mathf.Abs(diffPos.z) > SLIDE_COMPLETE_POS_Z){
			if(DealControl.isSqueezeDo2){
				DealControl.isSqueezeDo2 = false;
			}else{
				DealControl.isSqueezeDo1 = false;
				photonView.RPC("SqueezeOpen", PhotonTargets.All);
			}
			GameObject finObj = null;
			//death cardの中から表カードを取得する
			if(gameObject.name == "slide1_True"){
				// The object's name picks a card (slide1..3_True maps to p1..p3Card,
				// slide1..3_False to b1..b3Card). That card is taken out of use and retextured,
				// then the sliding object is destroyed.
				finObj = GameObject.Find("p1Card");
				GameObject.Find("p1Card").GetComponent<CardTap>().isUse = false;
			}else if(gameObject.name == "slide2_True"){
				finObj = GameObject.Find("p2Card");
				GameObject.Find("p2Card").GetComponent<CardTap>().isUse = false;
			}else if(gameObject.name == "slide3_True"){
				finObj = GameObject.Find("p3Card");
				GameObject.Find("p3Card").GetComponent<CardTap>().isUse = false;
			}else if(gameObject.name == "slide1_False"){
				finObj = GameObject.Find("b1Card");
				GameObject.Find("b1Card").GetComponent<CardTap>().isUse = false;
			}else if(gameObject.name == "slide2_False"){
				finObj = GameObject.Find("b2Card");
				GameObject.Find("b2Card").GetComponent<CardTap>().isUse = false;
			}else if(gameObject.name == "slide3_False"){
				finObj = GameObject.Find("b3Card");
				GameObject.Find("b3Card").GetComponent<CardTap>().isUse = false;
			}
			//取得できたら表にする
			ChangeTexture(finObj);
			//かぶせ終わったカードは消す
			Destroy(gameObject);
		}
	}

	//カードを入れ替える
	public void ChangeTexture(GameObject obj)
	{
		//テクスチャーを入れ替える
		obj.renderer.materials[1].mainTexture = Resources.Load("Textures/trump/" + obj.renderer.materials[1].mainTexture.name) as Texture;
	}
}

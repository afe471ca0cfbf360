/*
 * Drives the camera at the end of a round: ZoomChara starts a zoom toward one side, DoBack starts
 * a pull-back, and Update adds the chosen per-frame step to position and orthographic size until a
 * frame counter reaches its limit. MoveZoomPos and MoveInitPos then set fixed end values and reset
 * isMove, moveType and moveCnt, which all the moves share. MotionBlur is off at start, on during
 * the zoom and off for the pull-back. Two methods play named clips on the Animation component.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {

	public const int MOVE_TYPE_STOP = 0;
	public const int MOVE_TYPE_ZOOM_N = 1;
	public const int MOVE_TYPE_ZOOM_E = 2;
	public const int MOVE_TYPE_BACK = 3;

	public const int ZOOM_COUNT_MAX = 10;
	public const int BACK_COUNT_MAX = 25;

	private bool isMove;
	private int moveType;
	private int moveCnt;
	private float moveVal_x;
	private float moveVal_y;
	private float moveVal_s;

	// Use this for initialization
	void Start () {

		// MotionBlurを無効にしておく
		GetComponent<MotionBlur> ().enabled = false;

	}
	
	// Update is called once per frame
	void Update () {

		// カメラ移動
		if (this.isMove) {

			// Steps are counted in frames, not seconds, so a move lasts ZOOM_COUNT_MAX or
			// BACK_COUNT_MAX frames whatever the frame rate.
			switch(this.moveType){

			case MOVE_TYPE_ZOOM_N :
			case MOVE_TYPE_ZOOM_E :

				this.transform.position = new Vector3 (this.transform.position.x + moveVal_x, this.transform.position.y + moveVal_y, -10.0f);
				this.camera.orthographicSize += moveVal_s;
				moveCnt ++;
				if(moveCnt >= ZOOM_COUNT_MAX){
					this.MoveZoomPos();
				}
				break;

			case MOVE_TYPE_BACK :

				this.transform.position = new Vector3 (this.transform.position.x + moveVal_x, this.transform.position.y + moveVal_y, -10.0f);
				this.camera.orthographicSize += moveVal_s;
				moveCnt ++;
				if(moveCnt >= BACK_COUNT_MAX){
					this.MoveInitPos();
				}
				break;

			}

		}

	}

	/**
	 * カメラをキャラに向かってズームイン
	 * @param isWin キャラが勝利したか
	 */
	public void ZoomChara (bool isWin){

		// MotionBlurを有効にする
		GetComponent<MotionBlur> ().enabled = true;

		// カメラズームインを開始
		isMove = true;
		this.moveCnt = 0;
		// Ten steps of 0.1 move x by ±1.0, y by -1.0 and size by -1.0. For example, a win goes
		// from (0,0) at size 3 to (1,-1) at size 2, which are the values MoveZoomPos sets.
		if (isWin) {
			this.moveType = MainCamera.MOVE_TYPE_ZOOM_E;
			this.moveVal_x = 0.1f;
		} else {
			this.moveType = MainCamera.MOVE_TYPE_ZOOM_N;
			this.moveVal_x = -0.1f;
		}
		this.moveVal_y = -0.1f;
		this.moveVal_s = -0.1f;

	}

	/**
	 * ブラー→ノーマル切り替え
	 * @param isBlur 
	 */
	public void DoBlur (bool isBlur){

		// MotionBlur
		if (isBlur) {
			GetComponent<MotionBlur>().enabled = true;
		} else {
			GetComponent<MotionBlur>().enabled = false;
		}

	}

	/**
	 * カメラバック
	 * @param isWin 
	 */
	public void DoBack (bool isWin){

		// MotionBlurを無効にする
		GetComponent<MotionBlur> ().enabled = false;

		// カメラバックを開始
		isMove = true;
		this.moveCnt = 0;
		this.moveType = MainCamera.MOVE_TYPE_BACK;
		if (isWin) {
			// Twenty-five steps of 0.04 give 1.0 per axis, which undoes the zoom. For example,
			// after a win the camera goes from (1,-1) at size 2 back to (0,0) at size 3.
			this.moveVal_x = - 0.04f;
		} else {
			this.moveVal_x = 0.04f;
		}
		this.moveVal_y = 0.04f;
		this.moveVal_s = 0.04f;

	}

	/**
	 * カメラズームポジションへ（カメラ移動終了）
	 */
	public void MoveZoomPos(){

		// Setting exact values here means the small float steps added each frame leave no drift.
		if (this.moveType == MainCamera.MOVE_TYPE_ZOOM_N) {
			this.transform.position = new Vector3 (-1.0f, -1.0f, -10.0f);
		} else {
			this.transform.position = new Vector3 (1.0f, -1.0f, -10.0f);
		}
		this.camera.orthographicSize = 2.0f;

		// カメラズーム終了
		this.moveType = MainCamera.MOVE_TYPE_STOP;
		this.isMove = false;
		this.moveCnt = 0;

	}

	/**
	 * 初期ポジションへ（カメラバック終了）
	 */
	public void MoveInitPos(){

			this.transform.position = new Vector3 (0.0f, 0.0f, -10.0f);
			this.camera.orthographicSize = 3.0f;

			// カメラズーム終了
			this.moveType = MainCamera.MOVE_TYPE_STOP;
			this.isMove = false;
			this.moveCnt = 0;

	}

	/**
	 * CameraAniamtionムーブポジションへ
	 */
	public void MoveCameraAnimetion(){

		GetComponent<Animation>().Play("MainCamera@Move");

	}

	/**
	 * CameraAniamtionムーブポジションへ（爆発のときだけ）
	 */
	public void MoveCameraAnimetionExplosion(){
		
		GetComponent<Animation>().Play("MainCamera@Explosion");
		
	}

}

/*
 * A tap breaks the bear. Its sprites and collider are switched off, and head and body pieces are
 * thrown with a random spin and push. A particle effect plays, and the result buttons are disabled
 * through DuelView. Update then counts frames. After 100 frames it re-enables the buttons, logs an
 * analytics event and opens a tweet intent with the score from SetTweetScore. The bear itself is
 * destroyed 4 seconds after the tap.
 */
using UnityEngine;

/// <summary>
/// ツイートベア
/// </summary>
public class DuelTwitterBearObj : MonoBehaviour
{
	protected GameObject env;
	private DuelView duelView;
	
	public GameObject effectParticlePrefab;
	public GameObject effectParticle2Prefab;
	public GameObject tbSplitHeadPrefab;
	public GameObject tbSplitBodyPrefab;
	
	// 壊す時のエフェクト用
	private GameObject tbhObj;
	private GameObject tbbObj;
	private GameObject tbpObj;
	/// <summary>
	/// Set by the tap. Update only advances twitterOpenCnt while it is true.
	/// </summary>
	private bool isTouch;
	private int twitterOpenCnt;					// tweetが開かれるまでのカウント
	private int tweetScore;						// ツイートに表示するスコア
	
	public CGoogleAnalytics ga; //Googleアナリティクス

	void Start()
	{
		env = GameObject.Find("BackGround");
		if (env != null) {
			duelView = env.GetComponent<DuelView>();
		}
	}
	
	public virtual void OnMouseDown() 
	{
		SoundManager.Instance.PlaySE((int)SoundManager.SEList.SE_POPUP_YESNO);
		
		// The child sprites are hidden and the bear's own collider is disabled, so the bear
		// breaks and the tweet opens once.
		collider2D.enabled = false;
		for(int i=0; i<transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			SpriteRenderer sprite = child.GetComponent<SpriteRenderer>();
			if(sprite != null)
			{
				sprite.enabled = false;
			}
		}
		
		// 頭を壊す
		tbhObj = (GameObject)Instantiate(tbSplitHeadPrefab);
		// The piece is placed at an offset from the bear, and z is forced to 0.
		tbhObj.transform.position = new Vector3(transform.position.x + 0.03f, transform.position.y + 0.13f, 0f);
		Vector3 rotVec = tbhObj.transform.eulerAngles;
		// The integer Random.Range excludes its maximum, so the spin is -180..179 degrees, the
		// sideways force -50..49 and the upward force 100..199.
		rotVec.z -= Random.Range(-180, 180);
		tbhObj.transform.eulerAngles = rotVec;
		tbhObj.rigidbody2D.AddForce(Vector2.right * Random.Range(-50, 50));
		tbhObj.rigidbody2D.AddForce(Vector2.up * Random.Range(100, 200));
		
		// 体を壊す
		tbbObj = (GameObject)Instantiate(tbSplitBodyPrefab);
		tbbObj.transform.position = new Vector3(transform.position.x + 0.06f, transform.position.y + 0.71f, 0f);
		rotVec = tbbObj.transform.eulerAngles;
		rotVec.z -= Random.Range(-180, 180);
		tbbObj.transform.eulerAngles = rotVec;
		tbbObj.rigidbody2D.AddForce(Vector2.right * Random.Range(-50, 50));
		tbbObj.rigidbody2D.AddForce(Vector2.up * Random.Range(100, 200));
		
		// エフェクト表示
		tbpObj = (GameObject)Instantiate(effectParticlePrefab);
		// The particle is parented to the bear, so it goes away with the bear. The head and body
		// are unparented and get their own Destroy calls.
		tbpObj.transform.parent = this.transform;
		tbpObj.transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, -1f);
		tbpObj.renderer.sortingLayerName = "PopupWin";
		tbpObj.renderer.sortingOrder = 4;
		isTouch = true;
		
		// 他ボタンの無効化
		duelView.SetResultBtnEnable(false);
		
		Destroy(tbhObj, 3.0f);
		Destroy(tbbObj, 3.0f);
		
		// ツイートベアの削除
		Destroy(this.gameObject, 4.0f);
	}
	
	void Update()
	{
		if(isTouch) {
			twitterOpenCnt++;
			// Counts frames, not seconds: at 60 fps, 100 frames is about 1.7 s, which is inside
			// the 4 s before the bear is destroyed.
			if(twitterOpenCnt >= 100) {
				// Cleared first so the buttons are re-enabled and the tweet opens only once.
				isTouch = false;
				
				// ボタン有効化
				duelView.SetResultBtnEnable(true);
				
				// ツイッターウインドウを開く
				string tweetTxt = "[DUEL MODE] SCORE : " + tweetScore + " #Nyango http://game.example/nyango/";

				//ボタンクリックログをGoogleアナリティクスに送信
				ga.analytics.TrackEvent("uiAction", "buttonPress", "twitter_duel", 1);

				// The tweet text is URL-escaped before it is added to the query string.
				Application.OpenURL("https://twitter.com/intent/tweet?text=" + WWW.EscapeURL(tweetTxt));
			}
		}
	}
	
	public void SetTweetScore(int score)
	{
		// Must be called before the count reaches 100, or the tweet shows the default score of 0.
		tweetScore = score;
	}
}

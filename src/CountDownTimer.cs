/*
 * Counts down a time limit and shows it as "m:ss" text on this object's TextMesh. TimerStart
 * creates a popup from CountDownTextPrefab, copies timeLimit into timer and picks the first popup
 * threshold. Update then subtracts frame time, recolors the text and steps the popup through a
 * fixed chain of sprites and sounds. TimerReset, TimerRestart and TimerStop switch isRunning and
 * redraw the text. AddTime and RemoveTime move timer within 0 and timeLimit. A limit set by
 * SetStartTime only takes effect at the next TimerStart or TimerReset.
 */
using UnityEngine;

public class CountDownTimer : MonoBehaviour {

    /// <summary>
    /// 0.5 * 60 gives a base limit of 30 seconds.
    /// </summary>
    public const float START_TIME = 0.5f * 60f;
    public GameObject CountDownTextPrefab;
    /// <summary>
    /// Popup instance created by TimerStart and destroyed by TimerReset.
    /// </summary>
    private GameObject cdtObj;
    /// テキストデータ
    public TextMesh timeText;
    /// 経過時間
    private float timer = 0;
    /// 進行系かどうか
    public bool isRunning;
    /// 初期時間はSTART_TIME
    private float timeLimit = START_TIME;

    /// <summary>
    /// Threshold in seconds below which the next popup sprite is shown. At 0 the popup branch in
    /// Update never runs, because timer is clamped at 0.
    /// </summary>
    public int cdTextShowTime;

    // Use this for initialization
    private void Start () {
        isRunning = false;
        cdTextShowTime = 0;
        renderer.sortingLayerName = "PopupWin";
        renderer.sortingOrder = 0;
    }
    
    /// <summary>
    /// 残り時間の取得
    /// </summary>
    public float GetTime ()
    {
        return this.timer;
    }

    /// <summary>
    /// タイマーの開始時間の取得
    /// </summary>
    public float GetTimeLimit()
    {
        return this.timeLimit;
    }

    /// <summary>
    /// タイマーの開始時間の設定
    /// </summary>
    public void SetStartTime(int add_val)
    {
        GetComponent<TextMesh>().color = new Color(0, 0, 0, 1.0f);
        // For example, add_val 15 gives a 45 second limit.
        this.timeLimit = START_TIME + add_val;
    }

    // Update is called once per frame
    void Update ()
    {
        // 停止中であれば、更新を止める
        if (!isRunning)
        {
            return;
        }
        // timer holds the remaining seconds, so it is reduced here rather than increased.
        timer -= Time.deltaTime;
        // 時間が入り込まないパターン考慮
        if (timer <= 0)
        {
            // Clamping to exactly 0 is what lets CheckTimerEnd detect the end. The rest of this
            // frame still runs, so one last popup step can happen after stopping.
            timer = 0;
            isRunning = false;
        }
        GetComponent<TextMesh>().color = new Color(0, 0, 0, 1.0f);
        // The color is reset to black on every running frame, so red only holds while 11 seconds
        // or less remain.
        if(timer <= 11)
        {
            GetComponent<TextMesh>().color = new Color(1, 0, 0, 1.0f);
        }

        // Only one threshold is handled per frame. If timer jumps past several thresholds, later
        // frames catch up one step at a time while the timer keeps running.
        if (cdTextShowTime > timer)
        {
            cdtObj.GetComponent<SpriteRenderer>().enabled = true;
            // Each case shows the sprite for its threshold minus one and sets the next threshold.
            // For example, 21 shows count_20 and moves to 11, and 11 moves to 6. From 6 down,
            // every step also plays sound effect 6.
            switch (cdTextShowTime)
            {
                case 51:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_50");
                    cdTextShowTime = 41;
                    break;
                case 41:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_40");
                    cdTextShowTime = 31;
                    break;
                case 31:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_30");
                    cdTextShowTime = 21;
                    break;
                case 21:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_20");
                    cdTextShowTime = 11;
                    break;
                case 11:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_10");
                    cdTextShowTime = 6;
                    break;
                case 6:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_5");
                    cdTextShowTime = 5;
                    SoundManager.Instance.PlaySE(6);
                    break;
                case 5:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_4");
                    cdTextShowTime = 4;
                    SoundManager.Instance.PlaySE(6);
                    break;
                case 4:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_3");
                    cdTextShowTime = 3;
                    SoundManager.Instance.PlaySE(6);
                    break;
                case 3:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_2");
                    cdTextShowTime = 2;
                    SoundManager.Instance.PlaySE(6);
                    break;
                case 2:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_1");
                    cdTextShowTime = 1;
                    SoundManager.Instance.PlaySE(6);
                    break;
                case 1:
                    cdtObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/RemainTimeText/count_0");
                    cdTextShowTime = 0;
                    SoundManager.Instance.PlaySE(6);
                    break;
            }
            // The fade animation replays for every popup step.
            cdtObj.GetComponent<Animation>().Play("CountDownText@FadeOut");
        }

        // The text is redrawn on every running frame.
        ConvertTimeSpanToString(timer);
    }

    /// <summary>
    /// カウントダウンタイマー開始
    /// </summary>
    public void TimerStart()
    {
        cdtObj = (GameObject)Instantiate(CountDownTextPrefab);
        cdtObj.GetComponent<SpriteRenderer>().enabled = false;
        timer = timeLimit;
        // Sets the first popup threshold for the supported limits 30, 40, 45, 50, 55 and 60. For
        // other limits cdTextShowTime keeps its previous value.
        switch ((int)timeLimit)
        {
            case 30:
                cdTextShowTime = 21;
                break;
            case 40:
                cdTextShowTime = 31;
                break;
            case 45:
                cdTextShowTime = 31;
                break;
            case 50:
                cdTextShowTime = 41;
                break;
            case 55:
                cdTextShowTime = 41;
                break;
            case 60:
                cdTextShowTime = 51;
                break;
        }
        isRunning = true;
    }

    /// <summary>
    /// カウントダウンタイマーリセット
    /// </summary>
    public void TimerReset ()
    {
        // cdTextShowTime is left unchanged here. The next TimerStart sets it again for the
        // supported limits.
        timer = timeLimit;
        isRunning = false;
        if (cdtObj != null)
        {
            Destroy(cdtObj);
        }
        ConvertTimeSpanToString(timer);
    }

    public void TimerRestart()
    {
        isRunning = true;
        ConvertTimeSpanToString(timer);
    }

    public void TimerStop()
    {
        isRunning = false;
        ConvertTimeSpanToString(timer);
    }

    /// <summary>
    /// カウントダウンタイマー戦闘が終了しているか
    /// </summary>
    public bool CheckTimerEnd()
    {
        // This is true only after the timer has been clamped to 0 and has stopped.
        if(timer == 0 && !isRunning)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// タイマーに時間増加
    /// </summary>
    /// <param name="addTime">追加する時間</param>
    public void AddTime(int addTime)
    {
        // The result is capped at the starting limit.
        timer += addTime;
        if (timer >= timeLimit)
        {
            timer = timeLimit;
        }
    }

    /// <summary>
    /// タイマーの時間減少
    /// </summary>
    /// <param name="removeTime">減衰する時間</param>
    public void RemoveTime(int removeTime)
    {
        // This floors timer at 0 but does not stop it. If the timer is running, Update stops it on
        // the next frame.
        timer -= removeTime;

        if (timer < 0)
        {
            timer = 0;
        }
    }

    /// <summary>
    /// 時間の表示の形式を変換している
    /// </summary>
    /// <param name="ts">制限時間</param>
    public void ConvertTimeSpanToString(float ts)
    {
        // The cast truncates, so 75.9 becomes 75, which gives 1 minute and 15 seconds, shown as
        // "1:15".
        int myInt = (int)ts;

        int min = myInt / 60;
        int sec = myInt % 60;
        string min_str = min.ToString();
        string sec_str = sec.ToString();
        // Only seconds are padded: 9 gives "0:09". Minutes are never padded.
        if (sec <= 9)
        {
            sec_str = "0" + sec_str;
        }

        GetComponent<TextMesh>().text = min_str +":" + sec_str;
    }
    public void SetColorTimeStop(bool isStop)
    {
        if (isStop)
        {
            // Update overwrites the color on every running frame, so this blue only lasts while
            // the timer is stopped.
            GetComponent<TextMesh>().color = new Color(0, 0, 1,0.5f);
        }
    }
    public void SetColorGameFinish()
    {
        GetComponent<TextMesh>().color = new Color(0,0,0, 1);
    }
}

/*
 * Measures game time against Time.time. Set starts a one-shot deadline, IsEnd reports it once and
 * then cancels it, and SetRemainTime refreshes the cached value that GetRemainTime returns.
 * IsTimeInterval fires repeatedly at a given spacing, and IsTimeUntil adds up frame time per call.
 */
using UnityEngine;

public class TimeTrigger
{

    //タイマー
    private float startTime;
    private float endTime;
    private float timerCount;    //今カウントしている時間
    //インターバル
    private float lastInterval;
    //残り時間
    private float remainTime;

    //使ってるかどうか
    private bool isSet;

    public TimeTrigger()
    {
        isSet = false;
    }

    //インターバル取得
    public float GetInteval()
    {
        return Time.time - lastInterval;
    }

    //開始からの経過時間（記録用）
    public float GetIntevalRecord()
    {
        return Time.time - startTime;
    }

    //残り時間計算
    public void SetRemainTime()
    {
        // GetRemainTime returns the value computed here, so call this first to refresh it.
        remainTime = endTime - (Time.time - startTime);

        if (remainTime < 0)
        {
            remainTime = 0;
        }
    }

    // 残り時間取得
    public float GetRemainTime()
    {
        return remainTime;
    }

    //非アクティブ化
    public void Cancel()
    {

        isSet = false;
    }

    //使う開始の処理
    public void Set(float endTime_)
    {

        isSet = true;
        startTime = Time.time;
        endTime = endTime_;
    }

    //時間切れ判定
    public bool IsEnd()
    {

        //時間が切れるかで判定
        if (isSet && Time.time - startTime > endTime)
        {

            // Cancelling makes IsEnd return true only once for each Set.
            Cancel();
            return true;
        }

        return false;
    }

    //ある間隔ごとの処理
    public bool IsTimeInterval(float timeLimit)
    {

        //指定間隔で判定
        if (Time.time - lastInterval > timeLimit)
        {

            // GetInteval measures from this same mark.
            lastInterval = Time.time;
            return true;
        }

        return false;
    }

    //累積処理の終了時間を求める
    public bool IsTimeUntil(float timeUntil)
    {

        //累積時間が指定時間を超えていたら終了
        if (timerCount > timeUntil)
        {
            return true;
        }

        // timerCount is never reset, so once past the limit this keeps returning true.
        timerCount += Time.deltaTime;
        return false;
    }
}

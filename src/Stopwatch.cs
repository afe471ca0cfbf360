/*
 * Adds up Time.time across intervals. ChangeState(PAUSE) marks a start, a later ChangeState(PLAY)
 * adds the time since that mark to measuredTime, and ZERO clears the total and returns without
 * changing the current state.
 */
using UnityEngine;

/// <summary>
/// 計測用ストップウォッチ。インスタンス化されないプレハブ上で使うので、Updateではなく Time.time で計る。
/// PAUSE で計測開始、PLAY で計測停止、ZERO で計測時間を0に戻す。
/// </summary>
public class Stopwatch : MonoBehaviour
{
	public enum StopwatchState { ZERO, PLAY, PAUSE }

	private StopwatchState state = StopwatchState.PLAY;
	private float startTime;		// 計測開始時刻
	private float measuredTime;		// 計測した時間

	public void ChangeState(StopwatchState nextState)
	{
		switch (nextState)
		{
			case StopwatchState.ZERO:
				measuredTime = 0;
				startTime = Time.time;
				return;
			case StopwatchState.PAUSE:
				// A repeated PAUSE keeps the first start time, so the interval runs from the first
				// call.
				if (state != StopwatchState.PAUSE)
				{
					startTime = Time.time;
				}
				break;
			case StopwatchState.PLAY:
				if (state == StopwatchState.PAUSE)
				{
					measuredTime += Time.time - startTime;
				}
				break;
		}
		state = nextState;
	}
}

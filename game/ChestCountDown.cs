/*
 * Chest slot that counts down to its unlock time and shows the remaining time once per second.
 * setChestData works out the remaining seconds from the start and interval timestamps, both in
 * milliseconds, measured against server time. When the count hits zero, or is already at zero, it
 * tells ChestManager, passing its sibling index as the slot. An optional listener is notified on
 * each tick and when the count ends.
 */
using System;
using UnityEngine;
using System.Collections;
using SimpleJSON;



public class ChestCountdown : ChestBase {

    public GameObject mChestTimeText;

    private long mTimeInterval;

    private long mStartTime;

    private long mSecondsLeft;

    private bool mServerTimeUnknown;

    private ChestCountDownListener mListener;

    /// <summary>
    /// Setting a listener pushes the current remaining seconds to it right away, so it doesn't wait
    /// for the next tick.
    /// </summary>
    public ChestCountDownListener listener {
        set {
            mListener = value;
            if (mListener != null) {
                mListener.OnTimeChange(mSecondsLeft);
            }
        }
        get { 
            return mListener; 
        }
    }
    
    public override void setChestData(JSONClass json) {
        base.setChestData(json);
        mStartTime = Convert.ToInt64(json["start_timestamp"]);
        mTimeInterval = Convert.ToInt64(json["interval_timestamp"]);
        
        // A server timestamp of 0 means server time is not known yet. Only Fix_Level_1 falls back
        // to the device clock. Other chests show a placeholder and send clicks to the no-network
        // dialog.
        long now = TimeUtil.GetServiceTimestamp();
        if (now == 0) {
            if (mChestType == ChestType.Fix_Level_1) {
                now = TimeUtil.GetCurrentTimeStamp();
            } else {
                SceneUtil.SetTitle(mChestTimeText, "--H--M");
                mServerTimeUnknown = true;
                return;
            }
        }
        
        // Remaining milliseconds are the interval minus elapsed time. For example, 10,800,000 -
        // (now - start = 1,000,600) = 9,799,400 ms, which is 9799 seconds.
        mSecondsLeft = ComputeTotalSecond(mTimeInterval - (now - mStartTime));

        if (mSecondsLeft > 0) {
            StartCoroutine(CountDown());
        } else {
            mChestManager.OnChestTimeCountReachEnd(transform.GetSiblingIndex(), mChestType);
        }
    }

    /// <summary>
    /// Shows the time and notifies the listener before each one-second wait, so the final value
    /// shown is 1 before the end callbacks run.
    /// </summary>
    private IEnumerator CountDown() {
        while (mSecondsLeft > 0) {
            string formatStr = TimeUtil.GetFormatTimeStr(mSecondsLeft);
            SceneUtil.SetTitle(mChestTimeText, formatStr);

            if (mListener != null) {
                mListener.OnTimeChange(mSecondsLeft);
            }
            yield return new WaitForSeconds(1);
            mSecondsLeft--;
        }

        if (mListener != null) {
            mListener.OnTimeReachEnd();
        }
        mChestManager.OnChestTimeCountReachEnd(transform.GetSiblingIndex(), mChestType);
    }

    public override void OnClick(GameObject go)
    {
        if (mServerTimeUnknown) {
            mChestManager.ShowNotNetWorkDialog();
            return ;
        }
        
        // Free chests ignore clicks.
        if (this.mChestType != ChestType.Free) {
            mChestManager.OnCountDownChestClick(transform.GetSiblingIndex(), mChestType, this);
        }
    }

    /// <summary>
    /// Rounds to the nearest second, with 500 ms rounding up: 1500 gives 2, and 1499 gives 1. For
    /// negative input, C# division truncates and the remainder is negative, so -1500 gives -1.
    /// </summary>
    public long ComputeTotalSecond(long timestamp) {
        long second = timestamp / 1000;
        if (timestamp % 1000 > 499) {
            second++;
        }
        return second;
    }

   
}

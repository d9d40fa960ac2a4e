using UnityEngine;

/// <summary>
/// Scrolls over count items: the scrolling index follows the focused index on a damped spring.
/// </summary>
public class Scroller
{
    private int mStep;
    private int mCount;
    private int mIndex;
    private float mScrollingIndex;
    private float mVelocity;

    private float mBouncing;
    private float mSpeed;
    private float mTolerance;

    /// <summary>
    /// Each Focus moves by step items.
    /// </summary>
    public Scroller(int step)
    {
        mStep = step;
    }

    /// <summary>
    /// bouncing 1 comes to rest without overshooting, more overshoots; speed is the spring's angular
    /// frequency (1/s); the spring rests once distance and velocity are below tolerance.
    /// </summary>
    public void SetSpring(float bouncing, float speed, float tolerance)
    {
        mBouncing = bouncing;
        mSpeed = speed;
        mTolerance = tolerance;
    }

    public void SetCount(int count)
    {
        mCount = count;
    }

    public int GetCount()
    {
        return mCount;
    }

    /// <summary>
    /// Focuses index at once, with no scrolling.
    /// </summary>
    public void SetIndex(int index)
    {
        mIndex = index;
        mScrollingIndex = index;
        mVelocity = 0;
    }

    public int GetIndex()
    {
        return mIndex;
    }

    public float GetScrollingIndex()
    {
        return mScrollingIndex;
    }

    /// <summary>
    /// Moves the focus by direction steps (0 keeps it), within the items.
    /// </summary>
    public void Focus(int direction)
    {
        mIndex = Mathf.Clamp(mIndex + direction * mStep, 0, mCount - 1);
    }

    /// <summary>
    /// Advances the spring by deltaTime; false when it was already at rest.
    /// </summary>
    public bool DoScroll(float deltaTime)
    {
        if (mScrollingIndex == mIndex && mVelocity == 0)
        {
            return false;
        }
        float acceleration = mSpeed * mSpeed * (mIndex - mScrollingIndex) - 2 * mSpeed / mBouncing * mVelocity;
        mVelocity += acceleration * deltaTime;
        mScrollingIndex += mVelocity * deltaTime;
        if (Mathf.Abs(mIndex - mScrollingIndex) < mTolerance && Mathf.Abs(mVelocity) < mTolerance)
        {
            mScrollingIndex = mIndex;
            mVelocity = 0;
        }
        return true;
    }

    /// <summary>
    /// How far item i is from the scrolling index, within -1..1 (0..1 with abs).
    /// </summary>
    public float GetIndexFraction(int i, bool abs)
    {
        float fraction = Mathf.Clamp(i - mScrollingIndex, -1, 1);
        return abs ? Mathf.Abs(fraction) : fraction;
    }
}

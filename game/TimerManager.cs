using UnityEngine;
using System.Collections.Generic;

public abstract class CountDownTimer
{
	private long mMillisInFuture;
	private long mCountingdownInterval;
	
	/**
     * boolean representing whether the CountDownTimer was cancelled or stopped explicitly
     */
	private bool mCancelled;
	
	/**
     * The interval in milli seconds at which the onTick method has to be called during the
     * countdown.
     */
	public long countdownInterval 
	{
		get{
			return mCountingdownInterval;
		}
		// Removes the old interval from the pending tick time and adds the new one, so a change
		// takes effect from the last tick. Values below 1 become 1, so the modulo in Update never
		// divides by zero.
		set{
			mNextTickTime -= mCountingdownInterval;
			mCountingdownInterval = value > 1 ? value : 1;
			mNextTickTime += mCountingdownInterval;
		}
	}
	
	public string tag {
		get;
		set;
	}

	/**
     * time in future to stop the timer. This depends on the time at which the countdown was
     * started.
     */
	private long mStopTimeInFuture;
	
	/**
     * The time interval at which the next onTick has to be called
     */
	private long mNextTickTime;
	
	/**
     * The number of milli seconds remaining for the countDown to finish
     */
	
	public long restTime {get; set;}

	private bool mAdded;
	
	/**
     * Constructor for CountDownTimer class
     * 
     * @param millisInFuture the number of milliseconds in the future from the call to start() to until the countdown is done and onFinish() is called
     * @param interval the interval along the way to receive onTick(long) callbacks
     */
	public CountDownTimer(long millisInFuture, long interval)
	{
		mMillisInFuture = millisInFuture;
		countdownInterval = interval;
		restTime = millisInFuture;
	}
	
	
	/**
    * Start the countdown.
    */
	public void Start()
	{
		mCancelled = false;
		// A zero or negative duration finishes at once without registering with TimerManager.
		if (mMillisInFuture <= 0) {
			Detach ();
			OnFinish ();
			return;
		}
		
		long currentMillis = TimerManager.GetTimeSinceBoot();
		mNextTickTime = currentMillis + countdownInterval;
		mStopTimeInFuture = currentMillis + mMillisInFuture;

		// Restarting a timer that is already registered only resets its times, so it is never
		// added twice.
		if (!mAdded) {
			mAdded = true;
			TimerManager.StartCountDown (this);
		}
	}

	/**
	 * Cancel the countdown.
	 */
	public void Cancel()
	{
		mCancelled = true;
	}

	public bool IsRunning()
	{
		return mAdded;
	}

	private void Detach()
	{
		restTime = 0;
		if (mAdded) {
			mAdded = false;
			TimerManager.Remove (this);
		}
	}
	
	/**
     * Callback fired on regular interval
     * @param millisUntilFinished The amount of time until finished.
     */
	public abstract void OnTick(long millisUntilFinished);
	
	/**
     * Callback fired when the time is up.
     */
	public abstract void OnFinish();

	public bool Update(long timeSinceBoot)
	{
		// A cancelled timer leaves the list without calling OnFinish.
		if (mCancelled) {
			Detach ();
			// True tells TimerManager to null this slot.
			return true;
		}

		if (timeSinceBoot < mNextTickTime) {
			return false;
		}

		long millisLeft = mStopTimeInFuture - timeSinceBoot;
		restTime = millisLeft > 0 ? millisLeft : 0;

		if (millisLeft <= 0) {
			Detach ();
			OnFinish ();
		} else {
			OnTick (millisLeft);		
			
			long lastTickStart = TimerManager.GetTimeSinceBoot();
			// Aims the next tick one interval after the scheduled one, so ticks do not drift with
			// frame timing.
			long delay = mNextTickTime + countdownInterval - lastTickStart;
			
			// special case: user's onTick took more than interval to 
			// complete, skip to next interval
			if (delay < 0) {
				// Wraps a negative delay into the range 0 to interval. For example, with an
				// interval of 1000 and a delay of -2500, the modulo gives -500, adding 1000 gives
				// 500, and the next tick is 500 ms away.
				delay %= countdownInterval;
				if (delay < 0) {
					delay += countdownInterval;
				}
			}
			
			mNextTickTime = lastTickStart + delay;
		}
		return false;
	}
}

public class TimerManager : MonoBehaviour {
	public const int ONE_SECOND = 1000;
	public const int ONE_MINUTE = 60 * ONE_SECOND;
	public const int ONE_HOUR = 60 * ONE_MINUTE;
	private const string MAIN = "Main";

	/**
     * List of timer in this TimerManager
     */
	private List<CountDownTimer> mTimers = new List<CountDownTimer>();	
	
	// Update is called once per frame
	void Update ()
	{
		if (mTimers.Count <= 0) {
			return;
		}

		long timeSinceBoot = GetTimeSinceBoot ();

		// Slots are set to null rather than removed during the pass, since Update or OnFinish can
		// call Remove and change the list.
		for (int i = 0; i < mTimers.Count; ++i) {
			var timer = mTimers[i];
			if (timer == null) {
				continue;
			}

			if(timer.Update (timeSinceBoot)) {
				mTimers[i] = null;
			}
		}

		// Nulls are cleared afterwards, in reverse, so indices stay valid during the pass.
		for (int i = mTimers.Count - 1; i >= 0; --i) {
			if(mTimers[i] == null) {
				mTimers.RemoveAt(i);
			}
		}
	}

	public static long GetTimeSinceBoot()
	{
		// Uses real time since startup, so countdowns keep running while timeScale is 0 or paused.
		return (long) ((double) Time.realtimeSinceStartup * ONE_SECOND);
	}

	public static void StartCountDown(CountDownTimer timer)
	{
		// Creates a "Main" object and a manager when either is missing, so a countdown always has
		// something to drive it.
		GameObject main = GameObject.Find("/Main");
		if (main == null) {
			main = new GameObject (MAIN);
		}
		
		var timerMgr = main.GetComponent<TimerManager>();
		if (timerMgr == null) {
			timerMgr = main.AddComponent<TimerManager> ();
		}
        timerMgr.mTimers.Add(timer);
	}

	public static void Remove(CountDownTimer timer)
	{
		GameObject main = GameObject.Find ("/Main"); 		
		if (main == null) {
			return;
		}
		
		var timerMgr = main.GetComponent<TimerManager>();
		if (timerMgr == null) {
			return;
		}

		var index = timerMgr.mTimers.IndexOf (timer);
		if (index >= 0) {
			// Sets the slot to null instead of removing it, so the manager's running loop stays
			// valid; the null is cleared at the end of its Update.
			timerMgr.mTimers[index] = null;
		}
	}
}

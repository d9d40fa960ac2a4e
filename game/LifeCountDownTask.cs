/*
 * Regenerates one life every five minutes up to a limit of 10, based on the server timestamp.
 * StartTask credits the intervals that passed since the stored start time, then runs one static
 * countdown for the rest of the current interval. Each finish adds a life and starts the next
 * interval until the limit is reached. When the limit is hit, the stored start time is set to 0.
 */
using System;

public class LifeCountDownTask : CountDownTimer
{
    // 每5分钟自动产生1个生命
    private const long TASK_INTERVAL_TIME = 300000;

    public const int AUTO_GENERATE_LIMIT = 10;

    public const int AUTO_GENERATE_VALUE = 1;

    private const string DEFAULT_TIME_STR_NOT_NETWORK = "--:--";

    private StatusBar mStatusBarController;

    private static LifeCountDownTask mInstance;
    private LifeCountDownTask(long restTime, StatusBar statusBarController) : base(restTime, 1000)
    {
        this.mStatusBarController = statusBarController;
    }

    public static void StartTask(StatusBar statusBarController)
    {
        long now = TimeUtil.GetServiceTimestamp();
        long lastStartTime = Int64.Parse(GameData.GetInstance().GetString(GameDataDef.KEY_LIFE_LAST_START_TIME, "0"));
        long restTime = TASK_INTERVAL_TIME + 1;

        if (now != 0)
        {
            // A stored 0 means no interval is running, so a new one begins now.
            if (lastStartTime == 0)
            {
                lastStartTime = now;
                GameData.GetInstance().SetString(GameDataDef.KEY_LIFE_LAST_START_TIME, ("" + lastStartTime));
            }
            // 760000 ms elapsed gives 2 lives, moves the start forward 600000 ms and leaves a
            // countdown of 140000 ms.
            int addDeltaValue = (int)((now - lastStartTime) / TASK_INTERVAL_TIME);
            if (addDeltaValue > 0)
            {
                int count = statusBarController.life;
                // Grants only up to the limit, never a negative amount, and stores 0. restTime
                // then comes out negative, so no countdown starts.
                if (addDeltaValue + count >= AUTO_GENERATE_LIMIT)
                {
                    addDeltaValue = Math.Max(AUTO_GENERATE_LIMIT - count, 0);
                    lastStartTime = 0;
                }
                else
                {
                    lastStartTime += addDeltaValue * TASK_INTERVAL_TIME;
                }
                GameData.GetInstance().SetString(GameDataDef.KEY_LIFE_LAST_START_TIME, ("" + lastStartTime));
                statusBarController.AddResource(ResourceDef.KEY_LIFE, addDeltaValue);
            }
            restTime = TASK_INTERVAL_TIME - (now - lastStartTime);
        }
        else 
        {
            //not get time from servide
            statusBarController.UpdateCountDownText(DEFAULT_TIME_STR_NOT_NETWORK);
            return;
        }

        if (restTime <= 0)
        {
            return;
        }


        // Only one countdown runs; an earlier one is cancelled first.
        if (mInstance != null)
        {
            mInstance.Cancel();
        }
        mInstance = new LifeCountDownTask(restTime, statusBarController);
        mInstance.Start();
    }

    override public void OnFinish()
    {
        long currTime = TimeUtil.GetServiceTimestamp();
        mStatusBarController.AddResource(ResourceDef.KEY_LIFE, AUTO_GENERATE_VALUE);
        mStatusBarController.UpdateCountDownText("");
        // Checked after the life is added, so reaching the limit ends the chain and stores 0.
        if (mStatusBarController.life < AUTO_GENERATE_LIMIT)
        {
            mInstance = new LifeCountDownTask(TASK_INTERVAL_TIME, mStatusBarController);
        }
        else 
        {
            mInstance = null;
            currTime = 0;
        }
        GameData.GetInstance().SetString(GameDataDef.KEY_LIFE_LAST_START_TIME, ("" + currTime));
        if (mInstance != null)
        {
            mInstance.Start();
        }
    }

    override public void OnTick(long millisUntilFinished)
    {
        String seconds = TimeUtil.SimpleFormatMinute(millisUntilFinished);
        mStatusBarController.UpdateCountDownText(seconds);
    }

    /// <summary>
    /// Restarts a running countdown from a full interval without changing the stored start time.
    /// </summary>
    public static void TryUpdateTime() {
        if (mInstance != null)
        {
            mInstance.Cancel();
            mInstance = new LifeCountDownTask(TASK_INTERVAL_TIME, mInstance.mStatusBarController);
            mInstance.Start();
        }
    }
}

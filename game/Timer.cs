/*
 * One-shot timers that report through SendMessage. AddTimer queues an id with an interval in
 * seconds. Update adds Time.deltaTime to each running entry and sends OnTimer with the id to this
 * GameObject once the interval is reached. LateUpdate then drops every entry marked as finished.
 * Pause and Resume toggle the component, which stops or restarts the counting, and Reset discards
 * all entries.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimerInfo
{
    [NonSerialized]
    public TimerId id;

    [NonSerialized]
    public float interval;

    [NonSerialized]
    public float elapse = -1f;
}

public class Timer : MonoBehaviour
{
    ArrayList timers = new ArrayList();

    public void AddTimer(TimerId id, float interval)
    {
        TimerInfo info = new TimerInfo();
        info.id = id;
        info.interval = interval;
        // Starting at 0 marks the entry as running; -1 marks it as fired or removed and due for
        // removal.
        info.elapse = 0f;
        this.timers.Add( info );
    }

    public void RemoveTimer(TimerId id)
    {
        // Only the first running entry with the id is marked; other entries with the same id keep
        // counting.
        for (int i = 0; i < this.timers.Count; i++)
        {
            TimerInfo info = this.timers[i] as TimerInfo;
            // Only marked here, so an OnTimer handler calling this does not shift the entries
            // Update is still walking; LateUpdate removes it.
            if (info.id == id && info.elapse >= 0f)
            {
                info.elapse = -1f;
                break;
            }
        }
    }

    public void Pause()
    {
        this.enabled = false;
    }

    public void Resume()
    {
        this.enabled = true;
    }

    public void Reset()
    {
        this.timers.Clear();
    }

    public void Awake()
    {

    }

    public void Update()
    {
        float deltaTime = Time.deltaTime;
        for (int i = 0; i < this.timers.Count; i++)
        {
            TimerInfo info = this.timers[i] as TimerInfo;
            // Example: an interval of 2 with 0.5 s frames fires on the fourth frame, after which
            // the entry is marked for removal.
            if (info.elapse >= 0f)
            {
                info.elapse += deltaTime;
                if (info.elapse >= info.interval)
                {
                    info.elapse = -1f;
                    this.SendMessage("OnTimer", info.id );
                }
            }
        }
    }

    public void LateUpdate()
    {
        // Walks backwards so that each removal doesn't shift the entries not yet visited.
        for (int i = this.timers.Count - 1; i >= 0; i--)
        {
            TimerInfo info = this.timers[i] as TimerInfo;
            if (info.elapse < 0f)
            {
                this.timers.RemoveAt( i );
            }
        }
    }
}

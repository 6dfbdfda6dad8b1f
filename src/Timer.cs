using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an action once after a delay, on scaled or real time. The action is dropped when its owner
/// is destroyed first, so callbacks never reach a dead object.
/// </summary>
public static class Timer
{
    private static TimerRunner runner;

    /// <summary>
    /// Scaled time: the wait stops while Time.timeScale is 0.
    /// </summary>
    public static void Schedule(float seconds, Action action, UnityEngine.Object owner)
    {
        GetRunner().Add(Time.time + seconds, false, action, owner);
    }

    /// <summary>
    /// Real time: the wait goes on while the game is paused by timeScale 0.
    /// </summary>
    public static void ScheduleRealtime(float seconds, Action action, UnityEngine.Object owner)
    {
        GetRunner().Add(Time.realtimeSinceStartup + seconds, true, action, owner);
    }

    /// <summary>
    /// The runner lives on a kept object made on first use, and again if it was destroyed.
    /// </summary>
    private static TimerRunner GetRunner()
    {
        if (runner == null)
        {
            var go = new GameObject("Timer");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TimerRunner>();
        }
        return runner;
    }

    private class Task
    {
        public float dueTime;
        public bool realtime;
        public Action action;
        public UnityEngine.Object owner;
        public bool hasOwner;
    }

    private class TimerRunner : MonoBehaviour
    {
        private readonly List<Task> tasks = new List<Task>();

        public void Add(float dueTime, bool realtime, Action action, UnityEngine.Object owner)
        {
            tasks.Add(new Task
            {
                dueTime = dueTime,
                realtime = realtime,
                action = action,
                owner = owner,
                hasOwner = (object)owner != null
            });
        }

        private void Update()
        {
            // A copy, because an action may schedule new tasks while the list is walked.
            foreach (var task in tasks.ToArray())
            {
                float now = task.realtime ? Time.realtimeSinceStartup : Time.time;
                if (now < task.dueTime)
                {
                    continue;
                }
                tasks.Remove(task);
                // A destroyed owner compares equal to null, and its action is dropped.
                if (task.hasOwner && task.owner == null)
                {
                    continue;
                }
                if (task.action != null)
                {
                    task.action();
                }
            }
        }
    }
}

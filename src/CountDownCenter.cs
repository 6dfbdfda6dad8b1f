/*
 * Keeps named countdown timers and, every frame, lets each one notify its observer, handing it a
 * callback that removes that timer from the table. The last instance to wake becomes
 * DefaultCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class CountDownCenter : MonoBehaviour
{
    private Dictionary<string, CountDownTimer> countdownDic;

    public static CountDownCenter DefaultCenter { get; private set; }
    private void Awake()
    {
        CountDownCenter.DefaultCenter = this;
        countdownDic = new Dictionary<string, CountDownTimer>();
    }

    private void Update()
    {
        if (countdownDic.Count == 0)
            return;

        // Keys are copied first so the removal callback can delete entries without breaking the
        // loop.
        foreach (var key in countdownDic.Keys.ToList())
        {
            var countdown = countdownDic[key];
            countdown.NotifyObserver(() =>
            {
                countdownDic.Remove(key);
            });
        }
    }

    public void StartCountDown(int seconds, string key, Action<int> callback)
    {
        // Starting a countdown under a key already in use replaces the running timer.
        countdownDic[key] = new CountDownTimer(seconds, callback);
    }

    public void StopCountDown(string key)
    {
        if (countdownDic.ContainsKey(key))
            countdownDic.Remove(key);
    }
}

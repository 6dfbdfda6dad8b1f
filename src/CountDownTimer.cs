using System;
using Utils;

/// <summary>
/// A countdown to an absolute unix timestamp. It reports each whole second left once.
/// </summary>
public class CountDownTimer {

	public CountDownTimer (int seconds, Action<int> callback)
	{
		TargetTimestamp = TimeUtil.GetCurentUnixTimeStamp () + seconds;
        Callback = callback;
		// Starting one above the total (or above 0 for a time already past) means the first notify
		// always fires.
		calledSeconds = Math.Max(seconds, 0) + 1;
	}

	public int TargetTimestamp {
		get;
		private set;
	}

	private int calledSeconds;

	public Action<int> Callback {
		get;
		private set;
	}

    public void NotifyObserver(Action endCallback)
    {
        int leftSecs = TargetTimestamp - TimeUtil.GetCurentUnixTimeStamp();
        // Fires only when the seconds left have dropped since the last call, so repeated polls
        // within the same second do nothing, and nothing fires once 0 has been reported.
        if (leftSecs < calledSeconds && calledSeconds > 0)
        {
            calledSeconds = leftSecs;
            if (calledSeconds < 0)
            {
                calledSeconds = 0;
            }

            // endCallback runs before the last Callback(0).
            if (calledSeconds == 0 && endCallback != null) {
                endCallback();
            }

            if (Callback != null) {
                Callback(calledSeconds);
            }
        }
    }
}

/*
 * Lazily created singleton that decides reward-button visibility and the gift offered on the win
 * page.
 */
using System;
public class GiftManager
{
	private static GiftManager instance;

	public GiftManager ()
	{
	}

	public static GiftManager Instance {
		get  {
		    if (instance == null)  {
		        instance = new GiftManager();
		    }
		    return instance;		    
		}
	}

	/// <summary>
	/// Looks only at the last decimal digit: 12 gives 2 and returns true, 20 gives 0 and returns
	/// false.
	/// </summary>
	public bool IsShowRewardButton(int level) {
        int lastDigit = level % 10;
        switch (lastDigit)
        {
            case 7:
            case 4:
            case 2:
            case 9:
                return true;
        }
        return false;
	}

	/// <summary>
	/// Below display level 12 it returns Coin; from 12 up, about 30 of 100 random rolls return
	/// SpinReward and the rest return Coin.
	/// </summary>
	public GiftType GetWinpageGiftType(int displayLevel) {
		if (displayLevel >= 12) {
			int rand = UnityEngine.Random.Range (0, 100);
			if (rand < 30) {
				return GiftType.SpinReward;
			} else if (rand < 100) {
				return GiftType.Coin;
			}
		}
		return GiftType.Coin;
	}
}

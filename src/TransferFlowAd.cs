/*
 * Wrapper for the offers array that InHouseAdLargeImg.preload parses from JSON with JsonUtility.
 */
using System;

[Serializable]
public class TransferFlowAd {

    public AdContent[] offers;
    
}

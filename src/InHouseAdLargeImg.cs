/*
 * Picks one in-house ad offer and caches its image. When UserStrategy.IsShowInHouseAdInFinal is
 * true, preload reads offer JSON from AndroidAdBridge, picks a random offer whose package is not
 * installed, and starts a DownloadManager fetch of its imgUrl, whose callback then makes IsLoaded
 * true. GetImageUrl needs adContent set by preload first.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class InHouseAdLargeImg {
    
    public AdContent adContent;
    private bool isLocalFileDownloaded = false;
    private bool isDownloadCurrently = false;
    private List<AdContent> randomedList = new List<AdContent>();

    public bool preload() {
        if(UserStrategy.IsShowInHouseAdInFinal()) {
            string offerJson = AndroidAdBridge.Instance.GetTransferFlowAds();
            if(!string.IsNullOrEmpty(offerJson)) {
                TransferFlowAd transferFlowAd = JsonUtility.FromJson<TransferFlowAd>(offerJson);
                if(transferFlowAd != null && transferFlowAd.offers != null && transferFlowAd.offers.Length > 0) {
                    // This is null once every offer has been tried, which makes preload return
                    // false.
                    adContent = randomAdContent(transferFlowAd.offers);
                    if(adContent == null) {
                        return false;
                    }
                    new DownloadManager().DownloadFile(adContent.imgUrl, OnDownloadCompleted);
                    return true;
                }
            }
        }
        return false;
    }

    private void OnDownloadCompleted(bool isDownload) {
        // Set for both a cached file and a fresh download, so IsLoaded turns true either way;
        // isDownloadCurrently is true only after a fresh fetch.
        this.isLocalFileDownloaded = true;
        this.isDownloadCurrently = isDownload;
    }


    public string GetImageUrl() {
    
        return string.Format("file://{0}", DownloadManager.GetLocalFile(adContent.imgUrl));

    }

    public bool IsLoaded() {
        return isLocalFileDownloaded || isDownloadCurrently;
    }

    public AdContent randomAdContent(AdContent[] adContents) {
        // randomedList keeps every offer picked on this instance across calls, so with 3 offers
        // all installed, once all 3 are in it the next call returns null.
        if(randomedList.Count == adContents.Length) {
            return null;
        }

        // The int overload excludes the maximum, so idx runs from 0 to Length - 1.
        int idx = Random.RandomRange(0, adContents.Length);
        AdContent content = adContents[idx];
        if(!randomedList.Contains(content)) {
            randomedList.Add(content);
        }

        if(PlatformUtils.IsAppInstalled(content.pkg)) {
            return randomAdContent(adContents);
        }

        return content;
        
    }

}

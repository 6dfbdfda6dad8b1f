/*
 * Serializable record of one ad offer: priority and ids, package name, media URLs, texts and a
 * link, as read by JsonUtility.
 */
using System;

[Serializable]
public class AdContent {

    public int priority;

    public int appId;

    public int adType;

    public string pkg;

    public string iconUrl;

    public string videoUrl;

    public string imgUrl;

    public string indexImgUrl;

    public string title;

    public string desc;

    public string callToAction;

    public string link;

}

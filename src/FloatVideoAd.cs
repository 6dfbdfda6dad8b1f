/*
 * Runs a floating in-house video ad. Awake hides it at zero scale and picks an offer at random
 * from the Android bridge JSON, skipping apps that are already installed. Start then downloads the
 * video, or deactivates the object when no offer was found. The download callback only sets flags.
 * Update then loads the local file into a VideoPlayer that renders to a RenderTexture. The pop-in
 * animation starts once both the video is prepared and ShowAtRandomPosition has supplied a
 * position, whichever happens last. After it, the video plays and a shake loops forever; show,
 * play, download and click events are reported under CATE.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;

public partial class FloatVideoAd : MonoBehaviour {
    [SerializeField] private Text title;
    [SerializeField] private Text callToActionTxt;
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private RawImage videoView;

    private AdContent adContent;
    private System.Collections.Generic.List<AdContent> randomedList = new System.Collections.Generic.List<AdContent>();
    private GameObject[] floatVideoAdPositions;
    private bool isLocalFileDownloaded;
    private bool isDownloadCurrently;
    private bool isLoadedVideoOnPlayer;
    private bool isPrepared;
    private float rotation;

    /// <summary>
    /// Returns null when UserStrategy disallows float ads or the prefab can't be loaded, so callers
    /// must check. Otherwise the new instance is parented under container.
    /// </summary>
    public static GameObject createObject(GameObject container)
    {
        if (UserStrategy.IsShowFloatAd())
        {
            var floatVideoAdPrefab = Resources.Load<GameObject>("Prefabs/Ads/FloatVideoAd");
            if (floatVideoAdPrefab != null)
            {
                var floatVideoAd = Instantiate<GameObject>(floatVideoAdPrefab, container.transform);

                return floatVideoAd;
            }
        }

        return null;
    }
    /// <summary>
    /// Every event below is reported with this category; only CATE and ACT_DOWNLOAD_VIDEO are
    /// public.
    /// </summary>
    public static string CATE = "ig_float_ads";
    public static string ACT_DOWNLOAD_VIDEO = "download_video";
    static string ACT_DOWNLOAD_VIDEO_SUCCESS = "download_video_success";
    static string ACT_SHOW = "need_show";
    static string ACT_PLAY = "play_video";
    static string ACT_CLICK = "click";

    void Awake () {
        gameObject.SetActive (true);
        //hide the ad when awake
        gameObject.transform.localScale = Vector3.zero;

        // An empty string, a failed parse or an empty offers array all leave adContent null, which
        // Start treats as nothing to show.
        string jsonString = AndroidAdBridge.Instance.GetTransferFlowAds();
        if (!String.IsNullOrEmpty(jsonString))
        {
            TransferFlowAd transferFlowAd = JsonUtility.FromJson<TransferFlowAd>(jsonString);
            if (transferFlowAd != null && transferFlowAd.offers != null && transferFlowAd.offers.Length > 0)
            {
                adContent = randomAdContent(transferFlowAd.offers);
            }
        }
    }

    /// <summary>
    /// Builds a fixed one-offer JSON string in the same TransferFlowAd shape that Awake parses.
    /// </summary>
    public static string GetTestAds()
    {
        return "{\"offers\":[" +
            "{\"priority\":1," +
            "\"appId\":192," +
            "\"adType\":2," +
            "\"pkg\":\"com.puzzles.game.fd.two\"," +
            "\"iconUrl\":\"http:\\/\\/ads.example\\/img\\/192_icon.png\"," +
            "\"videoUrl\":\"http:\\/\\/ads.example\\/video\\/192_20181109.mp4\"," +
            "\"imgUrl\":\"http:\\/\\/ads.example\\/img\\/192_image.png\"," +
            "\"indexImgUrl\":\"\"," +
            "\"title\":\"Husband is Back\"," +
            "\"desc\":\"I'm sure you can't catch the 5th cheater\"," +
            "\"callToAction\":\"Play Now\"," +
            "\"link\":\"market:\\/\\/details?id=com.puzzles.game.fd.two&referrer=utm_source%3Dtrans%26utm_medium%3Dcpa%26utm_term%3DCats%26utm_content%3Dlogolink%26utm_campaign%3D192-ALL-ALL-0831-online-v1\"}" +
            "]}";
    }

    void Start () {
        if (adContent == null)
        {
            gameObject.SetActive(false);
            return;
        }

        DownloadManager downloadManager = new DownloadManager ();
        // OnDownloadCompleted only records the result; the player setup waits for the next Update.
        downloadManager.DownloadFile (adContent.videoUrl, OnDownloadCompleted);

        title.text = adContent.title;
        callToActionTxt.text = adContent.callToAction;
    }

    private void Update () {
        // isLoadedVideoOnPlayer makes the load run once even though both flags stay set.
        if (isLocalFileDownloaded && !isLoadedVideoOnPlayer) {
            isLoadedVideoOnPlayer = true;
            LoadVideoOnPlayer ();
            // The success event is reported only when the completion callback passed true.
            if (isDownloadCurrently)
            {
                isDownloadCurrently = false;
                PlatformUtils.ReportEvent(CATE, ACT_DOWNLOAD_VIDEO_SUCCESS, string.Empty);
            }
        }
    }

    void LoadVideoOnPlayer () {
        // A 360x360 target with a 16-bit depth buffer, released in OnDestroy.
        videoPlayer.targetTexture = new RenderTexture (360, 360, 16);
        videoView.texture = videoPlayer.targetTexture;
        // Plays from the local copy that DownloadManager keeps for the URL.
        videoPlayer.url = DownloadManager.GetLocalFile (adContent.videoUrl);
        videoPlayer.prepareCompleted += OnVideoPrepared;
        videoPlayer.loopPointReached += OnEndReached;
        // Looping is set, so OnEndReached has nothing to do.
        videoPlayer.isLooping = true;
        videoPlayer.Prepare ();
    }

    private void OnDestroy () {
        videoPlayer.prepareCompleted -= OnVideoPrepared;
        videoPlayer.loopPointReached -= OnEndReached;
        // The render texture made in LoadVideoOnPlayer goes with the ad.
        Destroy(videoPlayer.targetTexture);
    }

    void OnDownloadCompleted (bool isDownload) {
        isLocalFileDownloaded = true;
        isDownloadCurrently = isDownload;
    }

    /// <summary>
    /// If no position has been given yet, ShowAtRandomPosition does the showing later.
    /// </summary>
    void OnVideoPrepared (VideoPlayer player) {
        isPrepared = true;
        if(floatVideoAdPositions != null)
        {
            ShowWithAnim();
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Length -
    /// 1; the array must not be empty.
    /// </summary>
    public void ShowAtRandomPosition (GameObject[] floatVideoAdPositions) {
        this.floatVideoAdPositions = floatVideoAdPositions;
        int randomIndex = UnityEngine.Random.Range (0, floatVideoAdPositions.Length);
        GameObject randomPosition = floatVideoAdPositions[randomIndex];

        transform.position = randomPosition.transform.position;

        // If the video isn't prepared yet, OnVideoPrepared calls ShowWithAnim later because
        // floatVideoAdPositions is now set.
        if (isPrepared) {
            Timer.Schedule (0.1f, () => {
                ShowWithAnim();
            }, this);
        }

        // Reported on every call, even if the video never prepares.
        PlatformUtils.ReportEvent(CATE, ACT_SHOW, string.Empty);
    }

    void OnEndReached (VideoPlayer player) {}

    void ResumePlaying () {
        videoPlayer.Play ();
    }

    void ShowWithAnim () {
        // Starts at 1/5/100 = 0.002 scale and fully transparent, then pops to 0.01 scale with
        // OutBack overshoot while fading in and tilting.
        gameObject.transform.localScale = Vector3.one / 5f / 100f;
        var canvasGroup = gameObject.GetComponent<CanvasGroup> ();
        canvasGroup.alpha = 0;

        float duration = 0.35f;
        //compute a random rotation angle
        rotation = UnityEngine.Random.Range (0, 2) == 0 ? -8 : 8;

        Sequence mySequence = DOTween.Sequence ();
        mySequence.Append (transform.DOScale (0.01f, duration).SetEase (Ease.OutBack));
        mySequence.Join (canvasGroup.DOFade (1, duration).SetEase (Ease.OutBack));
        mySequence.Join (transform.DOLocalRotate (new Vector3 (0, 0, rotation), duration).SetEase (Ease.OutBack));
        // Video playback starts only after the pop-in ends; the sequence runs on unscaled time.
        mySequence.OnComplete (() => {
            ResumePlaying ();
            ShakeAnim ();
        }).SetUpdate (true);

        PlatformUtils.ReportEvent(CATE, ACT_PLAY, string.Empty);
    }

    /// <summary>
    /// Waits 1 s, then swings past the resting tilt and settles back. For rotation 8, rotate is
    /// 11.2 and the angles are -11.2, 8.96, -6.72, 5.6 and 8. One cycle lasts 1.76 s and
    /// SetLoops(-1) repeats it forever.
    /// </summary>
    void ShakeAnim () {
        float rotate = rotation * 1.4f;
        Sequence shakeSequence = DOTween.Sequence ();
        shakeSequence.AppendInterval (1);
        shakeSequence.Append (transform.DOLocalRotate (new Vector3 (0, 0, -rotate), 0.1f));
        shakeSequence.Append (transform.DOLocalRotate (new Vector3 (0, 0, rotate * 0.8f), 0.12f));
        shakeSequence.Append (transform.DOLocalRotate (new Vector3 (0, 0, -rotate * 0.6f), 0.16f));
        shakeSequence.Append (transform.DOLocalRotate (new Vector3 (0, 0, rotate * 0.5f), 0.18f));
        shakeSequence.Append (transform.DOLocalRotate (new Vector3 (0, 0, rotation), 0.2f));
        shakeSequence.SetLoops (-1);
        shakeSequence.SetUpdate (true);
    }

    /// <summary>
    /// Draws offers at random, recording each distinct draw in randomedList, and returns the first
    /// one whose pkg isn't installed. The count check comes before the draw, so the last unseen
    /// offer is still drawn and tested. Once every offer has been recorded, the result is null:
    /// with three installed offers it keeps drawing until all three are seen, then gives up.
    /// </summary>
    AdContent randomAdContent (AdContent[] adContents) {
        if(randomedList.Count == adContents.Length) {
            return null;
        }

        int randomIndex = UnityEngine.Random.RandomRange(0, adContents.Length);
        AdContent tempAdContent = adContents[randomIndex];
        if(!randomedList.Contains(tempAdContent))
        {
            randomedList.Add(tempAdContent);
        }

        if(PlatformUtils.IsAppInstalled(tempAdContent.pkg))
        {
            return randomAdContent(adContents);
        }

        return tempAdContent;
    }

    /// <summary>
    /// adContent is non-null here, since Start deactivates the object when no offer was found.
    /// </summary>
    public void OnAdClick () {
        PlatformUtils.OpenInMarket(adContent.link);
        PlatformUtils.ReportEvent(CATE, ACT_CLICK, string.Empty);
        // appId is passed as its string form.
        PlatformUtils.TrackTrVideoAdClickLog(String.Format("{0}", adContent.appId), adContent.pkg, CATE);
    }
}

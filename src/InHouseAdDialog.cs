/*
 * Shows a dialog with a large in-house ad image. ShowAd wraps the offer in a context and opens the
 * dialog by name. Show keeps the offer and reports a show event, while Start loads the image
 * through a WWW coroutine. The play button opens the store link, reports the click and closes the
 * dialog one second later.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public partial class InHouseAdDialog : Dialog<InHouseAdDialogContext> {
    static string L_CATE = "ig_inhouse_ads";
    static string L_SHOW = "show";
    static string L_CLICK = "click";

    [SerializeField] private Image largeImg;

    private AdContent adContent;

    public InHouseAdDialog() {

	}

    public static void ShowAd(InHouseAdLargeImg inHouseAdLargeImg)
    {
        InHouseAdDialogContext context = new InHouseAdDialogContext(inHouseAdLargeImg);
        DialogUtil.ShowDialogWithContext("InHouseAdDialog", context);
    }

    public override void Show()
    {
        base.Show(null);

        // Reads dialogContext, so the context must be in place by the time Show runs.
        adContent = dialogContext.InHouseAdLargeImg.adContent;

        PlatformUtils.ReportEvent(L_CATE, L_SHOW, String.Format("{0}", adContent.appId));
    }

    // Use this for initialization
    void Start () {
        string imageUrl = dialogContext.InHouseAdLargeImg.GetImageUrl();
        StartCoroutine(LoadImage(imageUrl));
    }

    IEnumerator LoadImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // The sprite covers the whole downloaded texture with its pivot at the bottom-left corner.
        largeImg.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0f, 0f));
    }

    public void OnPlayBtnClick()
    {
        SoundManager.ClickSound();
        PlatformUtils.OpenInMarket(adContent.link);
        PlatformUtils.ReportEvent(L_CATE, L_CLICK, String.Format("{0}", adContent.appId));
        PlatformUtils.TrackTrVideoAdClickLog(String.Format("{0}", adContent.appId), adContent.pkg, L_CATE);
        // The dialog closes 1 s after the click, on a timer tied to this component.
        Timer.Schedule(1, () => {
            Close();
            }, this);
    }
}

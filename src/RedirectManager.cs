using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;

public partial class RedirectManager : MonoBehaviour
{
    private bool _internet;
    private bool _redirectOn;
    private string _redirectLink;
    private WWW redirectState;
    private WWW redirectLink;

    private void Start()
    {
        // This probe runs synchronously and blocks Start. An empty result covers exceptions and
        // out-of-range status codes, and then no coroutine starts.
        if (GetHtmlFromUri("http://google.com") == string.Empty)
        {
            Debug.Log("Connection Not Found");
        }
        else
        {
            Debug.Log("Connection Found");
            _internet = true;
        }

        if (_internet)
        {
            StartCoroutine(GetRedirectInfo());
            StartCoroutine(GetRedirectLink());
            StartCoroutine(ShowRedirect());
        }
    }

    IEnumerator GetRedirectInfo()
    {
        redirectState = new WWW("https://redirects.example/takeredirectstate.php?email=" + Application.identifier);

        yield return redirectState;
        // A non-numeric reply parses as 0, which leaves redirects off. Only 1 turns them on.
        int.TryParse(redirectState.text, out int result);

        if (result == 1)
            _redirectOn = true;
        else
            yield break;
    }

    IEnumerator GetRedirectLink()
    {
        redirectLink = new WWW("https://redirects.example/takeredirectlink.php?email=" + Application.identifier);
        yield return redirectLink;
        _redirectLink = redirectLink.text;
    }

    /// <summary>
    /// Waits for both replies, and one frame more so the two readers above have stored them, then
    /// opens the link only when the state turned redirects on.
    /// </summary>
    IEnumerator ShowRedirect()
    {
        yield return redirectState;
        yield return redirectLink;
        yield return null;

        if (_redirectOn && !string.IsNullOrEmpty(_redirectLink))
        {
            Application.OpenURL(_redirectLink);
        }
    }

    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Any other status leaves html empty.
                if ((int)resp.StatusCode >= 200 && (int)resp.StatusCode < 299)
                {
                    using (TextReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        // A single Read of at most 80 characters. All 80 slots are appended,
                        // including any that were not filled.
                        char[] buffer = new char[80];
                        reader.Read(buffer, 0, buffer.Length);
                        foreach (char ch in buffer)
                        {
                            html += ch.ToString();
                        }
                    }
                }
            }
        }
        catch
        {
            return string.Empty;
        }
        return html;
    }
}

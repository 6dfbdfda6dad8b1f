/*
 * Downloads a remote file once into Application.persistentDataPath, under a name derived from its
 * URL, and reports the result through a bool callback. DownloadFile must run first because it sets
 * the url, local path and callback fields that DoDownload, OnDownloadCompleted and NotifyCompleted
 * read. A second call on the same instance overwrites those fields. The static GetLocalFile and
 * IsFileExit find the cached copy without an instance.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;

public class DownloadManager {
    
    private string url;
    private string localFile;
    private Action<bool> onCompletedAction;

    public DownloadManager() {
    }

    public void DownloadFile(string url, Action<bool> onCompletedAction) {
        if(String.IsNullOrEmpty(url)) {
            return;
        }

        this.url = url;
        this.localFile = GetLocalFile(url);
        this.onCompletedAction = onCompletedAction;

        // File  exist return
        if(File.Exists(localFile))
        {
            // A cached copy was found, so the callback runs at once with false, meaning nothing
            // was fetched.
            NotifyCompleted(false);
        }
        else
        {
            DeleteOldFiles();
            DoDownload();
            PlatformUtils.ReportEvent(FloatVideoAd.CATE, FloatVideoAd.ACT_DOWNLOAD_VIDEO, string.Empty);
        }
    }

    private void DoDownload() {
        WebClient webClient = new WebClient();
        webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(OnDownloadCompleted);
        // The download writes to a .tmp name and is moved to the final path only after it
        // finishes.
        webClient.DownloadFileAsync(new Uri(url), localFile + TMP);
    }

    public void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e) {
        // When the download reports an error, neither the move nor the callback runs, and the .tmp
        // file is left behind.
        if (e == null || e.Error == null)
        {
            File.Move(localFile + TMP, localFile);
            NotifyCompleted(true);
        }
    }

    public static String GetLocalFile(string url) {
        String extName = Path.GetExtension(url);
        byte[] bytes = Encoding.UTF8.GetBytes(url);
        // This is Base64 of the URL bytes with '/' swapped for '_', since a '/' would split the
        // path; '+' and '=' stay as they are.
        string filename = Convert.ToBase64String(bytes).Replace('/', '_');
        return Application.persistentDataPath + "/" + PREFIX + filename + extName;
    }

    public static bool IsFileExit(string url) {
        string localFile = GetLocalFile(url);
        return File.Exists(localFile);
    }

    public void NotifyCompleted(bool isDownload) {
        if(onCompletedAction != null) {
            onCompletedAction(isDownload);
        }
    }

    public static string PREFIX = "vdad_";
    public static string TMP = ".tmp";

    public static int MAX_CACHE_NUM = 20;

    public void DeleteOldFiles() {
        DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath);
        FileInfo[] files = directory.GetFiles(PREFIX + "*");

        if(files.Length > MAX_CACHE_NUM) {
            var list = files.OrderBy(f => f.LastWriteTime);
            var enumerator = list.GetEnumerator();
            // Deletes the oldest files by LastWriteTime above 20, so with 23 matches, 3 go. The
            // new file arrives after this step, so 21 can remain, and .tmp files share the prefix
            // and count too.
            for(int i = 0; i < list.Count() - MAX_CACHE_NUM; i++) {
                if(enumerator.MoveNext()) {
                    enumerator.Current.Delete();
                }
            }
        }
    }

}

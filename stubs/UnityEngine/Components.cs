// Stand-in for the Unity engine (headless): audio, animator and video as plain holders.
using System.IO;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }   // 0 for blank clips: unknown
    }

    // Plays from Play() until Stop(); a non-looping source whose clip has a length stops after it (real time).
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        bool playing;
        double endsAt;
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0 && Engine.unscaledTime >= endsAt) playing = false;
                return playing;
            }
        }
        public void Play() { playing = true; endsAt = Engine.unscaledTime + (clip != null ? clip.length : 0); }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Animator : Behaviour { }
}

namespace UnityEngine.Video
{
    // Prepare finishes on the next frame when the url names a readable file; a playing video reaches its
    // loop point every 10 s of real time.
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public string url { get; set; }
        public bool isLooping { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        const double Length = 10;

        public void Prepare()
        {
            Engine.Post(() =>
            {
                if (destroyed || isPrepared) return;
                string path = url != null && url.StartsWith("file://") ? url.Substring(7) : url;
                if (path == null || !File.Exists(path)) { Debug.LogError("VideoPlayer: cannot read " + url); return; }
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            });
        }
        public void Play()
        {
            if (!isPrepared) Prepare();
            if (isPlaying) return;
            isPlaying = true;
            Tick(Engine.unscaledTime);
        }
        void Tick(double from)
        {
            Engine.Post(() =>
            {
                if (destroyed || !isPlaying) return;
                if (Engine.unscaledTime - from >= Length)
                {
                    loopPointReached?.Invoke(this);
                    if (!isLooping) { isPlaying = false; return; }
                    from = Engine.unscaledTime;
                }
                Tick(from);
            });
        }
    }
}

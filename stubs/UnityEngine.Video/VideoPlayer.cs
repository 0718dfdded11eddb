// Stands in for UnityEngine.Video's VideoPlayer on the game clock: Prepare completes on a later frame, playback starts on the frame after, raising frameReady at the clip's frame rate and loopPointReached at its end. A URL can't be read here: preparing one reports an error.
using System.Linq;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url
    }

    public enum VideoAudioOutputMode
    {
        None,
        AudioSource
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        int prepareFrame = -1;
        long current;
        double clock;

        public VideoSource source { get; set; }
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public bool sendFrameReadyEvents { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public Texture texture { get; private set; }
        public ulong frameCount { get { return source == VideoSource.VideoClip && clip != null ? clip.frameCount : 0; } }
        public float frameRate { get { return source == VideoSource.VideoClip && clip != null ? (float)clip.frameRate : 0f; } }

        /// <summary>
        /// Setting the frame jumps at once and raises nothing, where Unity seeks asynchronously and
        /// raises seekCompleted.
        /// </summary>
        public long frame
        {
            get { return current; }
            set { current = value; clock = frameRate > 0f ? value / frameRate : 0; }
        }

        /// <summary>
        /// Audio calls do nothing here; Unity enables the track and sends it to the given
        /// AudioSource.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public void Prepare()
        {
            if (!isPrepared && prepareFrame < 0)
                prepareFrame = Time.frameCount;
        }

        // Plays once prepared (preparing first if needed).
        public void Play()
        {
            Prepare();
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = isPrepared = false;
            prepareFrame = -1;
            frame = 0;
        }

        internal static void TickAll()
        {
            foreach (var v in FindObjectsOfType<VideoPlayer>().Where(v => v.isActiveAndEnabled))
                v.Tick();
        }

        void Tick()
        {
            if (prepareFrame >= 0 && Time.frameCount > prepareFrame)
            {
                prepareFrame = -1;
                if (source == VideoSource.Url || clip == null)
                {
                    isPlaying = false;
                    errorReceived?.Invoke(this, source == VideoSource.Url ? "Can't read the URL " + url : "No video clip");
                    return;
                }
                isPrepared = true;
                texture = new Texture { width = (int)clip.width, height = (int)clip.height };
                prepareCompleted?.Invoke(this);
                return;
            }
            if (!isPlaying || !isPrepared)
                return;
            clock += Time.deltaTime;
            while (current < (long)frameCount && current < (long)(clock * frameRate))
            {
                current++;
                if (sendFrameReadyEvents)
                    frameReady?.Invoke(this, current);
            }
            if (current >= (long)frameCount)
            {
                isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}

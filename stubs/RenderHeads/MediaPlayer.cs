// Stand-in for the video player plug-in's MediaPlayer: it opens a file or a URL and raises the
// player's events as playback would go, without decoding anything. A readable source gives
// MetaDataReady, ReadyToPlay, Started and FirstFrameReady over the next frames, then
// FinishedPlaying after a second of playing unless it loops; an unreadable one gives Error. At
// Start it opens its path unless a video is already opening.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error, SubtitleChange, Stalled, Unstalled }
    }

    public interface IMediaControl
    {
        bool IsPlaying();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPeristentDataFolder }

        static readonly HttpClient client = new HttpClient();

        public FileLocation m_VideoLocation;
        public string m_VideoPath;
        public bool m_Loop;
        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;

        readonly MediaPlayerEvent events = new MediaPlayerEvent();
        readonly Queue<MediaPlayerEvent.EventType> coming = new Queue<MediaPlayerEvent.EventType>();
        Task<bool> opening;
        bool autoPlay, playing;
        float playedTime;

        public MediaPlayerEvent Events { get { return events; } }
        public IMediaControl Control { get { return this; } }
        public bool IsPlaying() { return playing; }

        void Start()
        {
            if (m_AutoOpen && opening == null && !string.IsNullOrEmpty(m_VideoPath)) OpenVideoFromFile(m_VideoLocation, m_VideoPath, m_AutoStart);
        }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            m_VideoLocation = location;
            m_VideoPath = path;
            this.autoPlay = autoPlay;
            playing = false;
            coming.Clear();
            opening = Readable(Resolve(location, path));
            return true;
        }

        static string Resolve(FileLocation location, string path)
        {
            switch (location)
            {
                case FileLocation.RelativeToPeristentDataFolder: return Path.Combine(Application.persistentDataPath, path);
                case FileLocation.RelativeToStreamingAssetsFolder: return Path.Combine(Application.dataPath, "StreamingAssets", path);
                case FileLocation.RelativeToDataFolder: return Path.Combine(Application.dataPath, path);
                case FileLocation.RelativeToProjectFolder: return Path.Combine(Application.dataPath, "..", path);
                default: return path;
            }
        }

        static async Task<bool> Readable(string source)
        {
            // Only existence is checked here, so a file that is no video still plays, unlike AVPro
            // Video, which decodes it and raises Error for content it cannot read.
            if (!source.StartsWith("http://") && !source.StartsWith("https://")) return File.Exists(source);
            if (Application.internetReachability == NetworkReachability.NotReachable) return false;
            try
            {
                using (HttpResponseMessage r = await client.GetAsync(source, HttpCompletionOption.ResponseHeadersRead)) return r.IsSuccessStatusCode;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        void Update()
        {
            if (opening != null)
            {
                if (!opening.IsCompleted) return;
                if (opening.Result)
                {
                    coming.Enqueue(MediaPlayerEvent.EventType.MetaDataReady);
                    coming.Enqueue(MediaPlayerEvent.EventType.ReadyToPlay);
                    if (autoPlay) coming.Enqueue(MediaPlayerEvent.EventType.Started);
                    if (autoPlay) coming.Enqueue(MediaPlayerEvent.EventType.FirstFrameReady);
                }
                else
                {
                    coming.Enqueue(MediaPlayerEvent.EventType.Error);
                }
                opening = null;
            }
            else if (coming.Count > 0)
            {
                MediaPlayerEvent.EventType next = coming.Dequeue();
                if (next == MediaPlayerEvent.EventType.Started) playing = true;
                Raise(next, next == MediaPlayerEvent.EventType.Error ? ErrorCode.LoadFailed : ErrorCode.None);
            }
            else if (playing && !m_Loop && (playedTime += Time.deltaTime) >= 1f)
            {
                playing = false;
                playedTime = 0;
                Raise(MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
            }
        }

        public void Stop()
        {
            playing = false;
            opening = null;
            coming.Clear();
            Raise(MediaPlayerEvent.EventType.Closing, ErrorCode.None);
        }

        void Raise(MediaPlayerEvent.EventType type, ErrorCode code) { events.Invoke(this, type, code); }
    }
}

// Stand-in for Android.Media.MediaPlayer and Android.Widget.VideoView: a video is "prepared" on the UI
// thread after its source is set, reports the picture size the device setting gives, and plays,
// pauses, stops or ends as the app and the device console say. Nothing is decoded.
using Android.Content;
using Android.Media;
using Android.Util;
using Android.Views;

namespace Android.Media
{
    public partial class MediaPlayer : Java.Lang.Object
    {
        public interface IOnPreparedListener { void OnPrepared(MediaPlayer mp); }
        public interface IOnCompletionListener { void OnCompletion(MediaPlayer mp); }
        public interface IOnVideoSizeChangedListener { void OnVideoSizeChanged(MediaPlayer mp, int width, int height); }

        public int VideoWidth { get; internal set; }
        public int VideoHeight { get; internal set; }
        public bool IsPlaying { get; internal set; }
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void Stop() => IsPlaying = false;
    }
}

namespace Android.Views
{
    public partial class SurfaceView : View
    {
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetZOrderOnTop(bool onTop) { }
    }
}

namespace Android.Widget
{
    public partial class VideoView : SurfaceView
    {
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        MediaPlayer player;
        MediaPlayer.IOnPreparedListener preparedListener;
        MediaPlayer.IOnCompletionListener completionListener;
        bool prepared, ended;
        public Android.Net.Uri VideoUri { get; private set; }

        public void SetOnPreparedListener(MediaPlayer.IOnPreparedListener l) => preparedListener = l;
        public void SetOnCompletionListener(MediaPlayer.IOnCompletionListener l) => completionListener = l;
        public void SetVideoURI(Android.Net.Uri uri) { VideoUri = uri; Open(); }
        public bool IsPlaying => player != null && player.IsPlaying;
        public void Pause() => player?.Pause();
        /// <summary>Plays on from where it was paused once prepared; before that OnPrepared's Start plays it.</summary>
        public void Start() { if (prepared) player?.Start(); }
        public void StopPlayback() { player?.Stop(); player = null; }
        public bool CanPause() => player != null;

        void Open()
        {
            player?.Stop();
            player = null;
            prepared = ended = false;
            if (VideoUri == null) return;
            var size = AndroidHost.Host.VideoSize;
            var mp = new MediaPlayer { VideoWidth = size.Width, VideoHeight = size.Height };
            player = mp;
            Post(() => { if (player != mp) return; prepared = true; preparedListener?.OnPrepared(mp); });
        }

        /// <summary>The video plays to its end.</summary>
        internal void End()
        {
            if (player == null) return;
            player.IsPlaying = false;
            ended = true;
            completionListener?.OnCompletion(player);
        }

        public override string Describe()
        {
            var state = player == null ? "stopped" : player.IsPlaying ? "playing" : ended ? "ended" : prepared ? "paused" : "preparing";
            var lp = LayoutParameters;
            return (VideoUri?.ToString() ?? "no video") + " " + state + (lp.Width > 0 && lp.Height > 0 ? " size=" + lp.Width + "x" + lp.Height : "");
        }
    }
}

namespace AndroidHost
{
    public static partial class Host
    {
        /// <summary>Device setting: the picture size the device's decoder reports for any video.</summary>
        public static (int Width, int Height) VideoSize { get; set; } = (1920, 1080);
    }
}

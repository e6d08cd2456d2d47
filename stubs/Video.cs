// Stand-in for XNA's Video and VideoPlayer (a renderer stand-in): MonoGame's DesktopGL build has
// both, but they throw NotImplementedException. These shadow them inside the game. A video is
// only its size; the player keeps its looped flag and state, and its frame is one plain colour.
// Content.Load<Video> reads the video's .xnb through VideoReader, which that file names.
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        internal GraphicsDevice GraphicsDevice;
        internal Texture2D Frame;

        public int Width { get; internal set; }
        public int Height { get; internal set; }
    }

    public sealed class VideoPlayer
    {
        Video video;

        public bool IsLooped { get; set; }
        public MediaState State { get; private set; } = MediaState.Stopped;

        public void Play(Video video)
        {
            this.video = video;
            State = MediaState.Playing;
        }

        public void Stop()
        {
            State = MediaState.Stopped;
        }

        /// <summary>The current frame: the video's blank frame, at the video's size.</summary>
        public Texture2D GetTexture()
        {
            if (video.Frame == null)
            {
                video.Frame = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
                Color[] pixels = new Color[video.Width * video.Height];
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = Color.DarkSlateBlue;
                video.Frame.SetData(pixels);
            }
            return video.Frame;
        }
    }

    /// <summary>Reads a video .xnb: its width and height.</summary>
    public sealed class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider
                .GetService(typeof(IGraphicsDeviceService));
            Video video = new Video();
            video.GraphicsDevice = graphics.GraphicsDevice;
            video.Width = input.ReadInt32();
            video.Height = input.ReadInt32();
            return video;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace BelveNex.BPAServer.ConfigEditor
{
    /// <summary>
    /// An image that shows the frames of an animated GIF in turn.
    /// </summary>
    public class AnimatedImage : Image
    {
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        private IList<BitmapFrame> frames;
        private int frameIndex;

        public AnimatedImage()
        {
            timer.Tick += delegate
            {
                frameIndex = (frameIndex + 1) % frames.Count;
                Source = frames[frameIndex];
            };
        }

        /// <summary>
        /// Loads the frames of a GIF and shows the first.
        /// </summary>
        public void LoadGif(byte[] gif)
        {
            GifBitmapDecoder decoder = new GifBitmapDecoder(new MemoryStream(gif), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            frames = decoder.Frames;
            frameIndex = 0;
            Source = frames[0];
        }

        public void StartAnimate()
        {
            timer.Start();
        }

        public void StopAnimate()
        {
            timer.Stop();
        }
    }
}

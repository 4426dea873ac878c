/*
 * Turns an Image's Source into a looping animation of the frames of a GIF resource. Setting the
 * AnimatedSource attached property stops any running animation and loads the resource through the
 * application's resource streams. A single-frame image is shown as a still bitmap. Otherwise each
 * frame is decoded with System.Drawing into a frozen WPF bitmap, and those bitmaps become discrete
 * key frames timed from the GIF's per-frame delays, repeating forever.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;

namespace BrireVex
{
    public static class AnimatedGifBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty
            = DependencyProperty.RegisterAttached(
                  "AnimatedSource",
                  typeof(string),
                  typeof(AnimatedGifBehavior),
                  new PropertyMetadata(null, OnAnimatedSourceChanged));

        public static string GetAnimatedSource(DependencyObject obj)
        {
            return (string)obj.GetValue(AnimatedSourceProperty);
        }

        public static void SetAnimatedSource(DependencyObject obj, string value)
        {
            obj.SetValue(AnimatedSourceProperty, value);
        }

        /// <summary>
        /// Runs on every change of the attached value. Targets that are not a WPF Image are
        /// ignored, and a null or empty new value leaves the Image blank.
        /// </summary>
        private static void OnAnimatedSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var image = d as System.Windows.Controls.Image;
            if (image == null)
                return;

            // Stop animation
            image.BeginAnimation(System.Windows.Controls.Image.SourceProperty, null);
            // The animation is removed first because an active animation would otherwise override
            // the local Source value.
            image.Source = null;

            var uri = e.NewValue as string;
            if (string.IsNullOrEmpty(uri))
                return;

            // Get information
            var resource = Application.GetResourceStream(new Uri(uri, UriKind.RelativeOrAbsolute));
            if (resource == null)
                return;

            // The GDI+ image is released with the stream once the frames are read.
            using (var stream = resource.Stream)
            using (var gif = System.Drawing.Image.FromStream(stream))
            {

                // Frames are counted along the first frame dimension the image reports.
                var dimension = new FrameDimension(gif.FrameDimensionsList[0]);
                var frameCount = gif.GetFrameCount(dimension);

                // If the image is not gif, return
                if (frameCount <= 1)
                {
                    // FromStream has already read the stream, so it is rewound here. OnLoad
                    // decodes it during EndInit, before the using blocks dispose the stream.
                    stream.Seek(0, SeekOrigin.Begin);

                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = stream;
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();

                    image.Source = bitmapImage;
                    return;
                }

                var delayPropertyItem = gif.GetPropertyItem(0x5100);  // FrameDelay in libgdiplus

                // Get delays
                var delays = new int[frameCount];
                for (int i = 0; i < frameCount; i++)
                {
                    // Each delay is a 4-byte integer in hundredths of a second, turned into
                    // milliseconds. A stored 5 becomes 50 ms, while a stored 1 gives 10 ms, which
                    // is under 20 and so is replaced by 100 ms.
                    delays[i] = BitConverter.ToInt32(delayPropertyItem.Value, i * 4) * 10;  // GIF is 1/100s
                    if (delays[i] < 20) // gnome default
                    {
                        delays[i] = 100;
                    }
                }

                // Make key frame
                var animation = new ObjectAnimationUsingKeyFrames();
                animation.RepeatBehavior = RepeatBehavior.Forever;

                var currentTime = TimeSpan.Zero;

                for (int i = 0; i < frameCount; i++)
                {
                    // http://www.atmarkit.co.jp/fdotnet/tipswpf/tipswpf02/changetiffslideshow.html
                    gif.SelectActiveFrame(dimension, i);

                    using (var stream2 = new MemoryStream())
                    {
                        // Make Bitmap Image
                        gif.Save(stream2, ImageFormat.Png);

                        stream2.Seek(0, SeekOrigin.Begin);

                        var bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = stream2;
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                        // OnLoad decodes the PNG during EndInit, so stream2 can be disposed after
                        // this block; freezing makes the bitmap read-only for use by the
                        // animation.
                        bitmapImage.Freeze();

                        // Add key frame
                        animation.KeyFrames.Add(new DiscreteObjectKeyFrame(bitmapImage, currentTime));

                        // Set time
                        currentTime += TimeSpan.FromMilliseconds(delays[i]);
                    }
                }

                // Each frame starts where the previous delays end. For example, delays of 100, 50
                // and 200 ms give key frames at 0, 100 and 150 ms and a duration of 350 ms.
                animation.Duration = new Duration(currentTime);

                // Start animation
                image.BeginAnimation(System.Windows.Controls.Image.SourceProperty, animation);
            }
        }
    }
}

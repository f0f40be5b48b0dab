namespace Fenvalor.Application.RWAdmin.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// The busy indicator of the device dialogs (operation status, firmware upgrade, root
    /// password): an Image that plays the frames of the processing GIF in a loop while it is
    /// visible, since a WPF Image shows only the first frame of a GIF.
    /// </summary>
    public class AnimatedGIFControl : Image
    {
        private const string PROCESSING_GIF = "pack://application:,,,/Fenvalor.Application.RWAdmin.Common;component/Images/processing.gif";

        /// <summary>
        /// Time each frame is shown.
        /// </summary>
        private const int FRAME_MILLISECONDS = 100;

        private GifBitmapDecoder _gifDecoder;
        private Int32Animation _animation;
        private bool _isAnimationWorking;

        /// <summary>
        /// The frame on show; the animation steps it and the change puts that frame in Source.
        /// </summary>
        public static readonly DependencyProperty FrameIndexProperty = DependencyProperty.Register("FrameIndex",
                            typeof(int), typeof(AnimatedGIFControl), new UIPropertyMetadata(0, ChangingFrameIndex));

        public int FrameIndex
        {
            get { return (int)GetValue(FrameIndexProperty); }
            set { SetValue(FrameIndexProperty, value); }
        }

        public AnimatedGIFControl()
        {
            Loaded += (sender, e) => Initialize();
            IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    StartAnimation();
                }
                else
                {
                    StopAnimation();
                }
            };
        }

        private void Initialize()
        {
            try
            {
                if (_gifDecoder == null)
                {
                    _gifDecoder = new GifBitmapDecoder(new Uri(PROCESSING_GIF), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                    _animation = new Int32Animation(0, _gifDecoder.Frames.Count - 1, new Duration(TimeSpan.FromMilliseconds(_gifDecoder.Frames.Count * FRAME_MILLISECONDS)));
                    _animation.RepeatBehavior = RepeatBehavior.Forever;
                    Source = _gifDecoder.Frames[0];
                }
                if (IsVisible)
                {
                    StartAnimation();
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
            }
        }

        private static void ChangingFrameIndex(DependencyObject pObject, DependencyPropertyChangedEventArgs e)
        {
            AnimatedGIFControl lControl = (AnimatedGIFControl)pObject;
            if (lControl._gifDecoder != null)
            {
                lControl.Source = lControl._gifDecoder.Frames[(int)e.NewValue];
            }
        }

        private void StartAnimation()
        {
            if (_animation != null && !_isAnimationWorking)
            {
                BeginAnimation(FrameIndexProperty, _animation);
                _isAnimationWorking = true;
            }
        }

        private void StopAnimation()
        {
            if (_isAnimationWorking)
            {
                BeginAnimation(FrameIndexProperty, null);
                _isAnimationWorking = false;
            }
        }
    }
}

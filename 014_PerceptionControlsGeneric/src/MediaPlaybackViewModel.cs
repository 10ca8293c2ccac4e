/*
 * View model that drives the MediaElement inside a MediaPlayerControl. It keeps a private Idle,
 * Playing or Paused state that the play, pause and space commands change. Every state change
 * raises notifications for CanPlay, CanPause, both visibility properties and SpaceCommand. A 50 ms
 * DispatcherTimer polls the element to refresh PositionString and TotalSeconds and to announce
 * CurrentPostion changes, but it holds back that last announcement while the PlaybackSlider thumb
 * is dragged. DisposeInternal unhooks the media events and the timer.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Perception.Core.Property;
using Perception.Core.Binding;
using System.Windows.Controls;
using Perception.Core.Extensions;

namespace Perception.Controls.Generic
{
    public class MediaPlaybackViewModel : PropertyChanged
    {
        private enum PlaybackState
        {
            Idle = 0, Playing = 1, Paused = 2
        }

        /// <summary>
        /// Set once in the constructor from the control; every playback call and position read goes
        /// through it.
        /// </summary>
        private System.Windows.Controls.MediaElement _element;
        private PlaybackSlider _slider;

        private string _position = string.Empty;

        /// <summary>
        /// Starts as Idle, so CanPlay is true and the play control shows until the media opens.
        /// </summary>
        private PlaybackState _state = PlaybackState.Idle;

        private ICommand _playCommand;
        private ICommand _pauseCommand;
        private CommandHandler _spaceCommand;
        private Uri _source;

        private DispatcherTimer _timer;

        /// <summary>
        /// Stays 0 until the first tick after the media's duration is known; the CurrentPostion
        /// setter clamps against it.
        /// </summary>
        private double _totalSeconds = 0.0;
        /// <summary>
        /// The last position announced as CurrentPostion, so a tick only notifies when playback has
        /// moved.
        /// </summary>
        private double _lastPosition = 0.0;

        private bool _autoPlay = true;

        public MediaPlaybackViewModel(MediaPlayerControl control, Uri source)
        {
            _slider = control.playbackControls.sliderPosition;
            _source = source;
            _element = control.mediaElement;
            // Handlers are attached before Source is set, so they are in place when the element
            // opens the media.
            _element.MediaOpened += OnMediaOpened;
            _element.MediaEnded += OnMediaEnded;
            _element.MediaFailed += OnMediaFailed;
            _element.Source = _source;

            _element.Play();

            _timer = new DispatcherTimer();
            // 50 ms gives twenty position refreshes per second.
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            _timer.Tick += OnTimerTick;
            _timer.IsEnabled = true;
        }

        /// <inheritdoc />
        protected override void DisposeInternal(bool disposing)
        {
            // Unhooking stops the element from holding this object through its event handlers.
            _element.MediaOpened -= OnMediaOpened;
            _element.MediaEnded -= OnMediaEnded;
            _element.MediaFailed -= OnMediaFailed;

            if (_timer != null)
            {
                _timer.Tick -= OnTimerTick;
                _timer.Dispose();
            }

            base.DisposeInternal(disposing);
        }

        private void OnMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            TimeSpan time = _element.Position;
            var duration = _element.NaturalDuration;
            if (duration.HasTimeSpan)
            {
                // Example: at 75 s into a 200 s clip this gives "01:15/03:20". Only the minutes
                // part is printed, so 1 h 2 min 5 s shows as "02:05".
                PositionString = time.ToString(@"mm\:ss") + @"/" + duration.TimeSpan.ToString(@"mm\:ss");

                if (_element.NaturalDuration.HasTimeSpan)
                    TotalSeconds = _element.NaturalDuration.TimeSpan.TotalSeconds;
                else
                    TotalSeconds = 100.0;

                // While the user drags the thumb, CurrentPostion is not announced, so the playing
                // position is not pushed to listeners mid-drag.
                if (_slider.Dragging)
                    return;

                var currentPosition = _element.Position.TotalSeconds;
                if (_lastPosition != currentPosition)
                {
                    _lastPosition = currentPosition;
                    NotifyPropertyChanged("CurrentPostion");
                }
            }
        }

        private void OnMediaEnded(object sender, RoutedEventArgs e)
        {
            State = PlaybackState.Idle;
        }

        private void OnMediaOpened(object sender, RoutedEventArgs e)
        {
            // The element plays first and is then paused when AutoPlay is false, so an AutoPlay
            // value set after construction still counts if it is set before the media opens.
            CommandPlayClicked();
            if (!AutoPlay)
                CommandPauseClicked();
        }

        /// <summary>
        /// Read only when the media opens; changing it later does not pause or resume playback.
        /// </summary>
        public bool AutoPlay
        {
            get
            {
                return _autoPlay;
            }
            set
            {
                _autoPlay = value;
                NotifyPropertyChanged("AutoPlay");
            }
        }

        public Uri Source
        {
            get
            {
                return _source;
            }
            set
            {
                // Assigning the same Uri does nothing; a new Uri goes straight to the element.
                if (_source != value)
                {
                    _source = value;
                    _element.Source = _source;
                    NotifyPropertyChanged("Source");
                }
            }
        }

        public ICommand SpaceCommand
        {
            get
            {
                // Created once on first read; CanExecute is always true, and the action toggles
                // between pause and play.
                return _spaceCommand ??
                    (_spaceCommand = new CommandHandler(
                        () =>
                        {
                            CommandSpaceClicked();
                        },
                        () => { return true; })
                    );
            }
        }

        private void CommandSpaceClicked()
        {
            // Idle and Paused both lead to CommandPlay, including after the media has ended.
            if (State == PlaybackState.Playing)
                CommandPause.Execute(null);
            else
                CommandPlay.Execute(null);
        }

        public ICommand CommandPlay
        {
            get
            {
                // Created once; CanExecute follows CanPlay, so the command is enabled in Idle and
                // Paused.
                return _playCommand ??
                    (_playCommand = new CommandHandler(
                        () =>
                        {
                            CommandPlayClicked();
                        },
                        () => { return CanPlay; })
                    );
            }
        }

        public ICommand CommandPause
        {
            get
            {
                // Created once; CanExecute follows CanPause, so the command is enabled only while
                // Playing.
                return _pauseCommand ??
                    (_pauseCommand = new CommandHandler(
                        () =>
                        {
                            CommandPauseClicked();
                        },
                        () => { return CanPause; })
                    );
            }
        }

        private PlaybackState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Setting the current state again raises no notifications.
                if (_state != value)
                {
                    _state = value;
                    NotifyPropertyChanged("CanPause");
                    NotifyPropertyChanged("CanPlay");

                    NotifyPropertyChanged("VisibilityPause");
                    NotifyPropertyChanged("VisibilityPlay");

                    NotifyPropertyChanged("SpaceCommand");

                    _timer.IsEnabled = true;
                }
            }
        }

        private void CommandPlayClicked()
        {
            State = PlaybackState.Playing;
            _element.Play();
        }

        private void CommandPauseClicked()
        {
            State = PlaybackState.Paused;
            _element.Pause();
        }

        public bool CanPause
        {
            get
            {
                return _state == PlaybackState.Playing;
            }
        }

        public bool CanPlay
        {
            get
            {
                return _state == PlaybackState.Paused || _state == PlaybackState.Idle;
            }
        }

        public string PositionString
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    NotifyPropertyChanged("PositionString");
                }
            }
        }

        public double TotalSeconds
        {
            get
            {
                return _totalSeconds;
            }
            private set
            {
                if (_totalSeconds != value)
                {
                    _totalSeconds = value;
                    NotifyPropertyChanged("TotalSeconds");
                }
            }
        }

        /// <summary>
        /// Reads straight from the element, so the value is current even between timer ticks.
        /// </summary>
        public double CurrentPostion
        {
            get
            {
                return _element.Position.TotalSeconds;
            }
            set
            {
                // The position is kept between 0 and the media's length.
                value = Math.Min(Math.Max(value, 0.0), TotalSeconds);
                // Example: with TotalSeconds at 200, 250 becomes 200 and -3 becomes 0. Before the
                // duration is known TotalSeconds is 0, so every value clamps to 0.
                if (value != CurrentPostion)
                {
                    // The element is paused for the seek and resumed only when State is Playing,
                    // so seeking while Paused or Idle leaves it stopped.
                    _element.Pause();
                    _element.Position = TimeSpan.FromSeconds(value);

                    if (State == PlaybackState.Playing)
                        _element.Play();
                }
            }
        }

        public Visibility VisibilityPlay
        {
            get
            {
                // Always the opposite of VisibilityPause: Visible in Idle and Paused, Collapsed
                // while Playing.
                if (this.VisibilityPause == Visibility.Visible)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility VisibilityPause
        {
            get
            {
                if (State == PlaybackState.Playing)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
    }
}

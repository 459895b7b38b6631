/*
 * Plays back a recorded airplay window through a COM web player, or, when no proxy is used, hands
 * an offline audio or video file to an external media player process. StartPlayback stores the
 * recorder address, station and airplay times, and later calls work from that shared state. The
 * current region bounds (_startCurrentRegion, _endCurrentRegion, _regionDuration) and
 * _playbackRegion record which window the player was last loaded with. MoveBackBeforeAirplay,
 * MoveAheadPastAirplay, GoHome and GoEnd recompute those bounds and reload the player through
 * StartPlaybackForStoredRegion, while MovePlaypoint seeks inside the loaded region with clamping.
 * A caller polls TimerCall, which pauses the player once the play point reaches the region end;
 * most controls act only after StartPlayback has set _playing.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;

namespace UploadFMV
{
    class clsAirplayPlayback
    {
        WEBPLAYERLib.AirCheckWebPlayer _player;
        private bool _playing;
        private string _fieldRecorderAddress;
        private int _stationID;
        private DateTime _airplayStartTime;
        private DateTime _airplayEndTime;
        /// <summary>
        /// Airplay length in whole seconds, since the int cast drops fractions. Fractional seeks
        /// scale this value, not the region length.
        /// </summary>
        private int _airplayDuration;
        private DateTime _startCurrentRegion;
        private DateTime _endCurrentRegion;
        /// <summary>
        /// Length in seconds of the region the player is loaded with. It is passed to SetPlaySource
        /// and recomputed whenever the region bounds change.
        /// </summary>
        private int _regionDuration;
        private bool _useVideoStoryboard;
        /// <summary>
        /// Which window the player holds: the airplay alone, the airplay extended 60 minutes
        /// earlier, or the airplay extended 60 minutes later.
        /// </summary>
        private enum ePlaybackRegion
        {
            InAirplay,
            BeforeAirplay,
            AfterAirplay
        };
        private ePlaybackRegion _playbackRegion;

        private bool _useProxy;
        private string _offlineAudioFiles;
        /// <summary>
        /// External player process started in no-proxy mode; StopPlayback closes its main window
        /// and clears this reference.
        /// </summary>
        private Process _noProxyProcess;
        private string _noProxyMediaPlayer;

        /// <summary>
        /// Seconds before the airplay end at which GoEnd and MoveAheadPastAirplay start playing.
        /// </summary>
        private const double SECONDS_BEFORE_END   = 5.0;
        /// <summary>
        /// Seconds before the airplay start at which MoveBackBeforeAirplay starts playing.
        /// </summary>
        private const double SECONDS_BEFORE_START = 5.0;
        /// <summary>
        /// Minutes added before or after the airplay when a region is extended.
        /// </summary>
        private const double MINUTES_OUTSIDE_AIRPLAY = 60.0;

        public bool PlayingOrPaused { get { return _playing; } }
        /// <summary>
        /// True only when loaded, unpaused and short of the region end, so a player that TimerCall
        /// paused at the end reports false.
        /// </summary>
        public bool Playing { get { return (_playing && !_player.Paused && !IsEndReached()); } }
        public bool PlayingNotAtEnd {  get { return (_playing && !IsEndReached()); } }

        /// <summary>
        /// clsAirplayPlayback constructor.
        /// </summary>
        public clsAirplayPlayback(bool useProxy, string offlineAudioFiles, string noProxyMediaPlayer)
        {
            // The player is created through its interop class, so the COM component must be
            // registered on the machine.
            _player = new WEBPLAYERLib.AirCheckWebPlayer();
            _playing = false;
            _useProxy = useProxy;
            _offlineAudioFiles = offlineAudioFiles;
            _noProxyMediaPlayer = noProxyMediaPlayer;
        }

        /// <summary>
        /// StartPlayback - start the associated player.
        /// </summary>
        public bool StartPlayback(int meta_title_id, string fieldRecorderAddress, int stationID, DateTime airplayStartTime, DateTime airplayEndTime, bool useVideoStoryboard)
        {
            bool success = false;

            // Without the proxy player the offline file plays in the external media player; _playing
            // stays false, so StopPlayback closes that player.
            if (!_useProxy)
                return (StartPlaybackNoProxy(meta_title_id, useVideoStoryboard));

            // The first call loads the airplay region. A later call while loaded restarts from the
            // airplay start once the end is reached, or resumes a paused player, and returns false
            // when already playing mid-region.
            if (!_playing)
            {
                _fieldRecorderAddress = fieldRecorderAddress;
                _stationID = stationID;
                _airplayStartTime = airplayStartTime;
                _airplayEndTime = airplayEndTime;
                _useVideoStoryboard = useVideoStoryboard;

                _startCurrentRegion = _airplayStartTime;
                _endCurrentRegion = _airplayEndTime;
                TimeSpan durationTimeSpan = _airplayEndTime - _airplayStartTime;
                // Example: a start and end 30.8 seconds apart give 30, which also becomes the
                // first region duration.
                _airplayDuration = (int)durationTimeSpan.TotalSeconds;
                _regionDuration = _airplayDuration;

                _player.UseVideoStoryboard = _useVideoStoryboard;
                _playbackRegion = ePlaybackRegion.InAirplay;
                StartPlaybackForStoredRegion(_airplayStartTime);

                success = true;
            }
            else // (_playing == true)
            {
                if (IsEndReached())
                {
                    // The stored region is reused as it is, so after an extension this restarts at
                    // the airplay start inside the extended window.
                    StartPlaybackForStoredRegion(_airplayStartTime);
                    success = true;
                }
                else if (_player.Paused)
                {
                    _player.Paused = false;
                    success = true;
                }
            }
            
            return (success);
        }

        /// <summary>
        /// StartPlaybackNoProxy - start up an application that plays media file.
        /// </summary>
        private bool StartPlaybackNoProxy(int meta_title_id, bool hasVideo)
        {
            bool success = false;
            string file = GetAudioFile(meta_title_id, hasVideo);
            if (!String.IsNullOrWhiteSpace(file))
            {
                // A failure to start the player process is swallowed and reported as false.
                try
                {
                    _noProxyProcess = Process.Start(_noProxyMediaPlayer, file);
                    success = true;
                }
                catch (Exception)
                {
                }
            }
            return (success);
        }

        private string GetAudioFile(int meta_title_id, bool hasVideo)
        {
            string fileName = null;
            // The path is the configured folder text plus the ID and extension, with no separator
            // added, so the folder value must end in one. ID 1234 gives folder + 1234.avi for
            // video, or folder + 1234.wav otherwise.
            if (hasVideo)
                fileName = _offlineAudioFiles + String.Format("{0}.avi", meta_title_id);
            else
                fileName = _offlineAudioFiles + String.Format("{0}.wav", meta_title_id);
            return (fileName);
        }


        /// <summary>
        /// StartPlaybackForStoredRegion - set region to play and start.
        /// </summary>
        private void StartPlaybackForStoredRegion(DateTime startTime)
        {
            // Loads the region from the stored bounds, seeks to startTime while paused, then
            // resumes. Callers must set the region fields first, and startTime should fall inside
            // the region. Setting _playing makes the other controls active.
            _player.SetPlaySource(_fieldRecorderAddress, _stationID, _startCurrentRegion, _regionDuration, "");
            _player.Paused = true;
            _player.When = startTime;
            _player.Paused = false;
            _playing = true;
        }

        /// <summary>
        /// IsEndReached - has the end of the current play region been reached?
        /// </summary>
        private bool IsEndReached()
        {
            // Compares against the loaded region end, not the airplay end, so in an AfterAirplay
            // region the end lies 60 minutes past the airplay.
            return (_player.When >= _endCurrentRegion);
        }

        private bool IsEndReachedPlaying()
        {
            return ( (_playing) && (_player.When >= _endCurrentRegion) );
        }

        private bool IsEndReachedPlayingNotPaused()
        {
            return ((_playing) && !(_player.Paused) && (_player.When >= _endCurrentRegion));
        }

        /// <summary>
        /// StopPlayback - stop the associated player.
        /// </summary>
        public void StopPlayback()
        {
            // Proxy mode keeps the player loaded but paused and clears _playing, so the next
            // StartPlayback reloads the airplay region from scratch.
            if (_playing)
            {
                _player.Paused = true;
                _playing = false;
            }
            else
            {
                if (!_useProxy)
                {
                    if (_noProxyProcess != null)
                    {
                        try
                        {
                            // Asks the external player to close as a user would. DoEvents pumps
                            // this application's message queue once, and any failure is ignored
                            // before the reference is dropped.
                            _noProxyProcess.CloseMainWindow();
                            Application.DoEvents();
                        }
                        catch (Exception)
                        {
                        }
                        _noProxyProcess = null;
                    }
                }
            }
        }

        /// <summary>
        /// PausePlayback - pause the associated player.
        /// </summary>
        public void PausePlayback()
        {
            if (_playing)
            {
                _player.Paused = true;
            }
        }

        /// <summary>
        /// ContinuePausedPlayback - continue playing.
        /// </summary>
        public void ContinuePausedPlayback()
        {
            if ( (_playing ) && (_player.Paused) )
            {
                _player.Paused = false;
            }
        }

        /// <summary>
        /// TimerCall - called every timer tick to get the current position and whether the end was reached.
        /// </summary>
        public bool TimerCall(out DateTime playPoint, out int duration, out bool reachedEnd)
        {
            bool wasPlaying = _playing;
            // Defaults when nothing is loaded: the airplay start, zero seconds and no end reached.
            playPoint = _airplayStartTime;
            duration = 0;
            reachedEnd = false;

            if (_playing)
            {
                playPoint = _player.When;
                TimeSpan durationTimeSpan = playPoint - _airplayStartTime;
                // Seconds are counted from the airplay start, not the region start, so they go
                // negative in a BeforeAirplay region; 12 seconds before the airplay start gives
                // -12.
                duration = (int)durationTimeSpan.TotalSeconds;
                if (_player.When >= _endCurrentRegion)
                {
                    // If the player stopped exactly at the region end, MovePlaypoint(double) later
                    // detects that and wraps back to the airplay start.
                    _player.Paused = true;
                    reachedEnd = true;
                }
            }
            // Returns whether playback was loaded when the call began, independent of reachedEnd.
            return (wasPlaying);
        }

        /// <summary>
        /// MovePlaypoint - set the playpoint ahead or back a specified fraction of time, but not beyond the boundaries
        /// of the current play region.
        /// </summary>
        public bool MovePlaypoint(double durationFraction)
        {
            bool changed = false;

            // Seeking does nothing in no-proxy mode and returns false.
            if (_useProxy)
            {
                // An extended region collapses back to the airplay region only when the play point
                // lies inside the airplay, so the later clamping uses airplay bounds. Outside the
                // airplay, the extended region stays.
                if (_playbackRegion != ePlaybackRegion.InAirplay)
                {
                    if (PlayingWithinAirplay())
                        MoveToAirplay();
                }

                if (durationFraction > 0.0)
                {
                    // A forward move while paused exactly at the region end wraps to the airplay
                    // start instead of staying clamped at the end.
                    if ((_player.Paused) && (_player.When == _endCurrentRegion))
                    {
                        GoHome();
                        _player.Paused = false;
                        changed = true;
                    }
                    else
                    {
                        changed = MoveAheadInRegion(durationFraction);
                    }
                }
                else
                {
                    // Zero or negative fractions go backward, and the sign is flipped so the back
                    // helper receives a positive amount.
                    changed = MoveBackInRegion(-durationFraction);
                }
            }

            return (changed);
        }

        /// <summary>
        /// MovePlaypoint - set the playpoint ahead or back a number of seconds, but not beyond the boundaries
        /// of the current play region.
        /// </summary>
        public bool MovePlaypoint(int secondsAheadOrBack)
        {
            bool changed = false;

            if (_useProxy)
            {
                if (_playbackRegion != ePlaybackRegion.InAirplay)
                {
                    if (PlayingWithinAirplay())
                        MoveToAirplay();
                }

                // Zero takes the back branch with 0 seconds, which re-seeks to the current point
                // and resumes unless that point is the region start.
                if (secondsAheadOrBack > 0)
                {
                    changed = MoveAheadInRegion(secondsAheadOrBack);
                }
                else
                {
                    changed = MoveBackInRegion(-secondsAheadOrBack);
                }
            }

            return (changed);
        }

        /// <summary>
        /// MoveAheadInRegion - set the playpoint ahead a specified fraction of time, but not beyond the boundaries
        /// of the current play region.
        /// </summary>
        private bool MoveAheadInRegion(double durationFraction)
        {
            bool success = false;

            _player.Paused = true;
            TimeSpan difference = _player.When - _startCurrentRegion;
            // The step is a fraction of the airplay length even in an extended region, capped at
            // the region length. Example: airplay 30 s, fraction 0.1, position 20 s into the
            // region gives 20 + 3 = 23 s; from 29 s it caps at 30 s, the end.
            double secondsAhead = System.Math.Min(difference.TotalSeconds + (_airplayDuration * durationFraction), (_endCurrentRegion - _startCurrentRegion).TotalSeconds);
            _player.When = _startCurrentRegion.AddSeconds(secondsAhead);
            // Landing on the end leaves the player paused and returns false; otherwise playback
            // resumes and the method returns true.
            if (_player.When == _endCurrentRegion)
            {
                _player.Paused = true;
            }
            else
            {
                _player.Paused = false;
                success = true;
            }

            return (success);
        }

        /// <summary>
        /// MoveAheadInRegion - set the playpoint ahead a number of seconds, but not beyond the boundaries
        /// of the current play region.
        /// </summary>
        private bool MoveAheadInRegion(int secondsAhead)
        {
            bool success = false;

            _player.Paused = true;
            TimeSpan difference = _player.When - _startCurrentRegion;
            // Same clamping with a fixed number of seconds: 25 s into a 30 s region plus 10 s caps
            // at 30 s and leaves the player paused at the end.
            double seconds = System.Math.Min(difference.TotalSeconds + secondsAhead, (_endCurrentRegion - _startCurrentRegion).TotalSeconds);
            _player.When = _startCurrentRegion.AddSeconds(seconds);
            if (_player.When == _endCurrentRegion)
            {
                _player.Paused = true;
            }
            else
            {
                _player.Paused = false;
                success = true;
            }

            return (success);
        }

        /// <summary>
        /// MoveBackInRegion - set the playpoint back a specified fraction of time, but not beyond the boundaries
        /// of the current play region.
        /// </summary>
        private bool MoveBackInRegion(double durationFraction)
        {
            bool success = false;

            _player.Paused = true;
            TimeSpan difference = _player.When - _startCurrentRegion;
            // Clamped at zero so the point never goes before the region start. At 2 s in, a 0.1
            // step of a 30 s airplay gives max(2 - 3, 0) = 0.
            double secondsAhead = System.Math.Max(difference.TotalSeconds - (_airplayDuration * durationFraction), 0.0);
            _player.When = _startCurrentRegion.AddSeconds(secondsAhead);
            // Reaching the region start leaves the player paused and returns false.
            if (_player.When == _startCurrentRegion)
            {
                _player.Paused = true;
            }
            else
            {
                _player.Paused = false;
                success = true;
            }

            return (success);
        }

        /// <summary>
        /// MoveBackInRegion - set the playpoint back a number seconds, but not beyond the boundaries
        /// of the current play region.
        /// </summary>
        private bool MoveBackInRegion(int secondsBack)
        {
            bool success = false;

            _player.Paused = true;
            TimeSpan difference = _player.When - _startCurrentRegion;
            // Clamped at the region start; 8 s in minus 5 s gives 3 s, and playback resumes.
            double seconds = System.Math.Max(difference.TotalSeconds - secondsBack, 0.0);
            _player.When = _startCurrentRegion.AddSeconds(seconds);
            if (_player.When == _startCurrentRegion)
            {
                _player.Paused = true;
            }
            else
            {
                _player.Paused = false;
                success = true;
            }

            return (success);
        }

        /// <summary>
        /// MoveAheadPastAirplay - move playback to include past the end of airplay.
        /// </summary>
        public void MoveAheadPastAirplay()
        {
            if (_playing)
            {
                // The region keeps the airplay start and ends 60 minutes past the airplay end. A
                // 30 s airplay gives 30 + 3600 = 3630 s, and playback restarts 5 s before the
                // airplay end.
                _startCurrentRegion = _airplayStartTime;
                _endCurrentRegion = _airplayEndTime.AddMinutes(MINUTES_OUTSIDE_AIRPLAY);
                TimeSpan durationTimeSpan = _endCurrentRegion - _startCurrentRegion;
                _regionDuration = (int)durationTimeSpan.TotalSeconds;
                _playbackRegion = ePlaybackRegion.AfterAirplay;
                StartPlaybackForStoredRegion(_airplayEndTime.AddSeconds(-SECONDS_BEFORE_END));
            }
        }

        /// <summary>
        /// MoveToAirplay - move the playback within airplay.
        /// </summary>
        private void MoveToAirplay()
        {
            // Keeps the current play point clamped into the airplay window, so leaving an extended
            // region does not jump back to the start.
            DateTime startTime = _player.When;

            if (startTime < _airplayStartTime)  startTime = _airplayStartTime;
            else if (startTime > _airplayEndTime)   startTime = _airplayEndTime;

            _startCurrentRegion = _airplayStartTime;
            _endCurrentRegion = _airplayEndTime;
            TimeSpan durationTimeSpan = _endCurrentRegion - _startCurrentRegion;
            _regionDuration = (int)durationTimeSpan.TotalSeconds;

            _playbackRegion = ePlaybackRegion.InAirplay;
            StartPlaybackForStoredRegion(startTime);
        }

        /// <summary>
        /// MoveBackBeforeAirplay - move playback to include before the start of airplay.
        /// </summary>
        public void MoveBackBeforeAirplay()
        {
            if (_playing)
            {
                // The region starts 60 minutes before the airplay and ends at the airplay end;
                // playback restarts 5 s before the airplay start.
                _startCurrentRegion = _airplayStartTime.AddMinutes(-MINUTES_OUTSIDE_AIRPLAY);
                _endCurrentRegion = _airplayEndTime;
                TimeSpan durationTimeSpan = _endCurrentRegion - _startCurrentRegion;
                _regionDuration = (int)durationTimeSpan.TotalSeconds;
                _playbackRegion = ePlaybackRegion.BeforeAirplay;
                StartPlaybackForStoredRegion(_airplayStartTime.AddSeconds(-SECONDS_BEFORE_START));
            }
        }

        /// <summary>
        /// GoHome - move playback to Airplay start.
        /// </summary>
        public void GoHome()
        {
            if (_playing)
            {
                // Resets to the plain airplay region and reloads from its start; does nothing when
                // nothing is loaded.
                _startCurrentRegion = _airplayStartTime;
                _endCurrentRegion = _airplayEndTime;
                TimeSpan durationTimeSpan = _endCurrentRegion - _startCurrentRegion;
                _regionDuration = (int)durationTimeSpan.TotalSeconds;
                _playbackRegion = ePlaybackRegion.InAirplay;
                StartPlaybackForStoredRegion(_airplayStartTime);
            }
        }

        /// <summary>
        /// GoEnd - move playback to Airplay end.
        /// </summary>
        public void GoEnd()
        {
            if (_playing)
            {
                _startCurrentRegion = _airplayStartTime;
                _endCurrentRegion = _airplayEndTime;
                TimeSpan durationTimeSpan = _endCurrentRegion - _startCurrentRegion;
                _regionDuration = (int)durationTimeSpan.TotalSeconds;

                DateTime startTime = _airplayEndTime.AddSeconds(-SECONDS_BEFORE_END);
                // An airplay shorter than 5 s would start before the region, so the start is
                // clamped to the airplay start; a 3 s airplay starts at its beginning.
                if (startTime < _airplayStartTime)
                    startTime = _airplayStartTime;

                _playbackRegion = ePlaybackRegion.InAirplay;
                StartPlaybackForStoredRegion(startTime);
            }
        }

        /// <summary>
        /// PlayingWithinAirplay - is playback within airplay.
        /// </summary>
        public bool PlayingWithinAirplay()
        {
            bool within = false;
            // Always false in no-proxy mode or when nothing is loaded; both bounds are inclusive.
            if (_useProxy)
            {
                DateTime playPoint = _player.When;
                within = ((_playing) && (playPoint >= _airplayStartTime) && (playPoint <= _airplayEndTime));
            }
            return (within);
        }

    }
}

// Stand-in for the web player COM control (WEBPLAYERLib), a device that can't be had here. It plays
// nothing: it only keeps a play point that runs on with the clock while not paused and holds at
// the end of the play source.
using System;

namespace WEBPLAYERLib
{
    public class AirCheckWebPlayer
    {
        private DateTime _sourceEnd;
        private DateTime _when;
        private DateTime _runningSince;
        private bool _paused = true;

        public bool UseVideoStoryboard { get; set; }

        public bool Paused
        {
            get { return (_paused); }
            set
            {
                _when = When;
                _runningSince = DateTime.Now;
                _paused = value;
            }
        }

        public DateTime When
        {
            get
            {
                // Play holds at the end of the play source; a seek is kept where it was set.
                DateTime when = _paused ? _when : _when + (DateTime.Now - _runningSince);
                return ((_when < _sourceEnd && when > _sourceEnd) ? _sourceEnd : when);
            }
            set
            {
                _when = value;
                _runningSince = DateTime.Now;
            }
        }

        /// <summary>
        /// SetPlaySource - play durationSeconds of a station's recording from start.
        /// </summary>
        public void SetPlaySource(string fieldRecorderAddress, int stationID, DateTime start, int durationSeconds, string options)
        {
            _sourceEnd = start.AddSeconds(durationSeconds);
            When = start;
            _paused = false;
        }
    }
}

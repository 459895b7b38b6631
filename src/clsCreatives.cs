/*
 * Walks the meta_title_ids of one mediaset and claims them one at a time through the web service.
 * Initialize fetches the ID list, then GetNextCreativeToProcess tries to lock each ID in list
 * order. The first successful lock fills the airplay properties (times, station, recorder address
 * and the rest) from the row the service returns. The current ID stays non-zero until
 * UnlockMetaTitleID, SetMetaTitleIDUploaded or FinishProcessingCurrentMetaTitleID releases it, and
 * Locked follows that state. Web service exceptions are not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;

namespace UploadFMV
{
    public class clsCreatives
    {
        private clsWebService _wService;
        private List<int> _metaTitleIDs;
        /// <summary>
        /// Position of the next ID to try. It only moves forward, so IDs that failed to lock are
        /// not retried until Initialize runs again.
        /// </summary>
        private int _metaTitleIDIndex;
        private int _mediaset_id;
        private eSessionMode _sessionMode;
        /// <summary>
        /// ID currently held; 0 means none, which the release methods use to skip the service call.
        /// </summary>
        private int _meta_title_id;
        private int _aircheck_id;

        private int _classid;
        private string _accountName;
        private string _parentName;
        private string _className;

        private string _start_time_string;
        private DateTime _start_time;
        private string _end_time_string;
        private DateTime _end_time;
        private int _duration;

        private int _station_id;
        private string _station;
        private string _market;

        private string _field_recorder_address;

        private bool _locked;

        public int MetaTitleID { get { return (_meta_title_id); } }
        public int AircheckID { get { return(_aircheck_id); } }
        public int ClassID { get{ return(_classid); } }

        public string AccountName { get { return(_accountName); } }
        public string ParentName { get { return (_parentName); } }
        public string ClassName { get { return (_className); } }

        public string StartTimeString { get { return(_start_time_string); } }
        public DateTime StartTime { get { return (_start_time); } }
        public string EndTimeString { get { return (_end_time_string); } }
        public DateTime EndTime { get { return (_end_time); } }
        public int Duration { get { return (_duration); } }
        public int StationID { get { return (_station_id); } }
        public string Station { get { return (_station); } }
        public string Market { get { return (_market); } }

        public string FieldRecorderAddress { get { return (_field_recorder_address); } }

        public bool Locked { get { return (_locked); } }

        /// <summary>
        /// clsCreatives constructor.
        /// </summary>
        public clsCreatives(clsWebService wService, int mediaset_id, eSessionMode sessionMode)
        {
            _wService = wService;
            _mediaset_id = mediaset_id;
            _sessionMode = sessionMode;
        }

        /// <summary>
        /// Initialize - get the list of associated meta_title_ids to process.
        /// </summary>
        public bool Initialize()
        {
            _metaTitleIDs = new List<int>();
            // Returns false when the service yields no rows, leaving an empty list so that
            // GetNextCreativeToProcess returns false at once.
            return (GetListOfMetaTitleIDs());
        }

        private bool GetListOfMetaTitleIDs()
        {
            bool got = false;
            // The session mode is reduced to one flag, which is true only for ExcludeSkippedAds.
            DataSet dsMetaTitleIDs = _wService.GetMetaTitleIDsToProcess(_mediaset_id, (_sessionMode == eSessionMode.ExcludeSkippedAds));
            if ((dsMetaTitleIDs != null) && (dsMetaTitleIDs.Tables.Count > 0) && (dsMetaTitleIDs.Tables[0].Rows.Count > 0))
            {
                _metaTitleIDs = new List<int>();
                foreach (DataRow dr in dsMetaTitleIDs.Tables[0].Rows)
                {
                    // Direct cast: a column that is null or not an int throws.
                    int meta_title_id = (int)dr["meta_title_id"];
                    _metaTitleIDs.Add(meta_title_id);
                }

                _metaTitleIDIndex = 0;
                _locked = false;
                got = true;
            }
            return(got);
        }

        public bool GetNextCreativeToProcess()
        {
            bool got = false;
            // Example: with list [5, 7, 9] where 5 fails to lock, 5 is tried and the index becomes
            // 1; 7 locks and the index becomes 2; the next call starts at 9.
            while ((!got) && (_metaTitleIDIndex < _metaTitleIDs.Count))
            {
                // Try to lock the meta_title_id.
                int meta_title_id = _metaTitleIDs[_metaTitleIDIndex];
                got = LockMetaTitleID(meta_title_id);
                _metaTitleIDIndex++;
            }

            if (!got)
            {
                // Locked reports false once the list is exhausted without a lock.
                _locked = false;
            }

            return (got);
        }

        public void UnlockMetaTitleID(bool skipped)
        {
            if (_meta_title_id != 0)
            { 
                _wService.UnlockMetaTitleID(_meta_title_id, skipped);
                // Clearing the ID makes a repeated call a no-op.
                _meta_title_id = 0;
                _locked = false;
            }
        }

        public void FinishProcessingCurrentMetaTitleID()
        {
            // Releases local state only; nothing is sent to the service.
            _meta_title_id = 0;
            _locked = false;
        }

        public void SetMetaTitleIDUploaded()
        {
            if (_meta_title_id != 0)
            {
                _wService.SetMetaTitleIDUploaded(_meta_title_id);
                _meta_title_id = 0;
                _locked = false;
            }
        }

        public void UnlockMetaTitleID(int meta_title_id, bool skipped)
        {
            // These overloads act on any given ID and leave the current ID and Locked unchanged.
            if (meta_title_id != 0)
                _wService.UnlockMetaTitleID(meta_title_id, skipped);
        }

        public void SetMetaTitleIDUploaded(int meta_title_id)
        {
            if (meta_title_id != 0)
                _wService.SetMetaTitleIDUploaded(meta_title_id);
        }

        private bool LockMetaTitleID(int meta_title_id)
        {
            bool got = false;
            
            DataSet dsAirplayInfo = _wService.LockMetaTitleID(meta_title_id, (_sessionMode == eSessionMode.ExcludeSkippedAds));
            // A null or empty result means no airplay row came back; the current state is then
            // left untouched and the caller moves to the next ID.
            if ((dsAirplayInfo != null) && (dsAirplayInfo.Tables.Count > 0) && (dsAirplayInfo.Tables[0].Rows.Count > 0))
            {
                _meta_title_id = meta_title_id;
                GetAirplayInfoFromDataTable(dsAirplayInfo.Tables[0]);
                _locked = true;
                got = true;
            }

            return (got);
        }

        private bool GetAirplayInfoFromDataTable(DataTable dtAirplayInfo)
        {
            bool got = false;
            if ((dtAirplayInfo != null) && (dtAirplayInfo.Rows.Count > 0))
            {
                // Only the first row is read. The direct casts throw on null or mistyped columns,
                // and DateTime.Parse uses the current culture and throws on an unparseable time.
                DataRow dr = dtAirplayInfo.Rows[0]; // One row expected
                _aircheck_id = (int)dr["aircheck_id"];

                _classid = (int)dr["classid"];
                _accountName = (string)dr["accountName"];
                _parentName = (string)dr["parentName"];
                _className = (string)dr["className"];

                _start_time_string = (string)dr["start_time"];
                _start_time = DateTime.Parse(_start_time_string);
                _end_time_string = (string)dr["end_time"];
                _end_time = DateTime.Parse(_end_time_string);
                _duration = (int)dr["duration"];

                _station_id = (int)dr["station_id"];
                _station = (string)dr["station"];
                _market = (string)dr["market"];

                _field_recorder_address = (string)dr["external_field_recorder_address"];

                got = true;
            }
            return (got);
        }

        public void UpdateAircheckID(int aircheck_id, string accountName, string parentName, string className,
                                     string start_time_string, string end_time_string, int duration, int station_id,
                                     string station, string market, string field_recorder_address)
        {
            // Replaces the airplay details with those of another aircheck; the meta_title_id,
            // class ID and lock state are kept.
            _aircheck_id = aircheck_id;

            _accountName = accountName;
            _parentName = parentName;
            _className = className;

            _start_time_string = start_time_string;
            _start_time = DateTime.Parse(_start_time_string);
            _end_time_string = end_time_string;
            _end_time = DateTime.Parse(_end_time_string);
            _duration = duration;

            _station_id = station_id;
            _station = station;
            _market = market;

            _field_recorder_address = field_recorder_address;
        }


    }
}

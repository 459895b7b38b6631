/*
 * Runs one working session in a Windows Forms window. A login builds the mediaset list; Start
 * creates a clsCreatives for the chosen mediaset and shows its first creative with that creative's
 * airplays; the user plays an airplay through clsAirplayPlayback, which a 250 ms timer polls, and
 * then skips the creative or uploads a file for it through clsFTPUpload. Upload events are handed
 * to the UI thread, which settles each finished upload on the web service by its meta_title_id.
 * Web service steps run inside CallWebService, which turns any exception into a message showing
 * clsWebService.LastError. Closing stops the timer, releases the current creative and settles
 * uploads that were still pending.
 */
using System;
using System.Configuration;
using System.Data;
using System.Windows.Forms;

namespace UploadFMV
{
    /// <summary>
    /// frmMain - log in, pick a mediaset and walk its creatives: play each airplay, then upload the
    /// creative's file or skip it.
    /// </summary>
    public partial class frmMain : Form
    {
        /// <summary>
        /// Null until a login succeeds; btnStart_Click checks it, so no session can start before
        /// that.
        /// </summary>
        private clsWebService _wService;
        /// <summary>
        /// Null until the first Start; each Start releases the old one's lock before replacing it,
        /// and the handlers that act on a creative also require Locked.
        /// </summary>
        private clsCreatives _creatives;
        private clsAirplayPlayback _playback;
        private clsFTPUpload _ftpUpload;
        /// <summary>
        /// Read once and passed to every StartPlayback call.
        /// </summary>
        private bool _useVideoStoryboard;

        public frmMain()
        {
            InitializeComponent();

            // bool.Parse throws on a missing or non-boolean setting, so the form fails to
            // construct.
            _useVideoStoryboard = bool.Parse(ConfigurationManager.AppSettings["UseVideoStoryboard"]);
            _playback = new clsAirplayPlayback(bool.Parse(ConfigurationManager.AppSettings["UseProxy"]),
                                               ConfigurationManager.AppSettings["OfflineAudioFiles"],
                                               ConfigurationManager.AppSettings["NoProxyMediaPlayer"]);
            _ftpUpload = new clsFTPUpload(ConfigurationManager.AppSettings["FTPServer"], ConfigurationManager.AppSettings["FTPUsername"],
                                          ConfigurationManager.AppSettings["FTPPassword"], ConfigurationManager.AppSettings["FTPRemoteDir"]);
            // The upload events come on the upload thread; they are handed to the UI thread.
            _ftpUpload.EOneUploadStarted = (meta_title_id) => BeginInvoke((Action)(() => ShowUploadStatus(meta_title_id, "started")));
            // The percentage is joined to "%", so 42 shows as "42%".
            _ftpUpload.EOneUploadProgress = (meta_title_id, percentUploaded) => BeginInvoke((Action)(() => ShowUploadStatus(meta_title_id, percentUploaded + "%")));
            // OneUploadEnded shows the result and then settles the creative on the web service.
            _ftpUpload.EOneUploadEnded = (meta_title_id, uploadSuccessful) => BeginInvoke((Action)(() => OneUploadEnded(meta_title_id, uploadSuccessful)));
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            clsUserInfo userInfo;
            // Built from the current text boxes, but stored in _wService only after both the login
            // and the mediaset fetch succeed, so a failed login leaves any earlier service in
            // place.
            clsWebService wService = new clsWebService(txtUsername.Text, txtPassword.Text, ConfigurationManager.AppSettings["WebServiceURL"]);
            CallWebService(() =>
            {
                // A result other than Good returns without touching the list or _wService; an
                // exception goes to CallWebService instead.
                if (wService.VerifyUserAndGetUsersRights(out userInfo) != eLoginResults.Good)
                {
                    MessageBox.Show(this, "Invalid login", Text);
                    return;
                }
                // A malformed MediumID setting makes int.Parse throw inside the lambda, so
                // CallWebService catches that too.
                DataSet dsMediasets = wService.GET_Mediasets_for_Medium(int.Parse(ConfigurationManager.AppSettings["MediumID"]));
                // SelectedValue then yields the mediaset_id column, which btnStart_Click casts to
                // int.
                lstMediasets.DisplayMember = "name";
                lstMediasets.ValueMember = "mediaset_id";
                lstMediasets.DataSource = dsMediasets.Tables[0];
                lblUser.Text = "Logged in: " + userInfo.UserName;
                _wService = wService;
            });
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            if ((_wService == null) || (lstMediasets.SelectedValue == null))
                return;

            CallWebService(() =>
            {
                // Stops playback and unlocks the previous creative without the skipped flag; on
                // the first Start _creatives is null and only playback is stopped.
                ReleaseCurrentCreative(false);
                // The checkbox is checked by default, which gives ExcludeSkippedAds.
                _creatives = new clsCreatives(_wService, (int)lstMediasets.SelectedValue,
                                              chkExcludeSkipped.Checked ? eSessionMode.ExcludeSkippedAds : eSessionMode.IncludeSkippedAds);
                // Must run before ShowNextCreative asks for the first creative.
                _creatives.Initialize();
                ShowNextCreative();
            });
        }

        /// <summary>
        /// Clears the airplay list first, so a finished session leaves no airplays to pick. Every
        /// caller runs it inside CallWebService.
        /// </summary>
        private void ShowNextCreative()
        {
            lstAirplays.DataSource = null;
            if (_creatives.GetNextCreativeToProcess())
            {
                ShowCreative();
                // All airplays of the current creative, listed by start_time for
                // btnUseAirplay_Click.
                DataSet dsAircheckIDs = _wService.CAD_GetACIDsForMetaTitleID(_creatives.MetaTitleID);
                lstAirplays.DisplayMember = "start_time";
                lstAirplays.DataSource = dsAircheckIDs.Tables[0];
            }
            else
            {
                lblCreative.Text = "No more creatives to process.";
            }
        }

        private void ShowCreative()
        {
            lblCreative.Text = String.Format("Creative {0}, airplay {1}\nAccount: {2}\nParent: {3}\nClass: {4}\nAired: {5} - {6} ({7} s)\nStation: {8}, {9}",
                                             _creatives.MetaTitleID, _creatives.AircheckID, _creatives.AccountName, _creatives.ParentName,
                                             _creatives.ClassName, _creatives.StartTimeString, _creatives.EndTimeString, _creatives.Duration,
                                             _creatives.Station, _creatives.Market);
        }

        private void btnUseAirplay_Click(object sender, EventArgs e)
        {
            DataRowView dr = lstAirplays.SelectedItem as DataRowView;
            // The list is filled only by ShowNextCreative, so a selected row means _creatives is
            // already set.
            if ((dr == null) || (!_creatives.Locked))
                return;

            // Playback is stopped because the next Play reads the times of the airplay chosen
            // here.
            _playback.StopPlayback();
            _creatives.UpdateAircheckID((int)dr["aircheck_id"], (string)dr["accountName"], (string)dr["parentName"], (string)dr["className"],
                                        (string)dr["start_time"], (string)dr["end_time"], (int)dr["duration"], (int)dr["station_id"],
                                        (string)dr["station"], (string)dr["market"], (string)dr["external_field_recorder_address"]);
            ShowCreative();
        }

        private void btnSkip_Click(object sender, EventArgs e)
        {
            if ((_creatives == null) || (!_creatives.Locked))
                return;

            CallWebService(() =>
            {
                // Unlocks with the skipped flag before the next creative is fetched.
                ReleaseCurrentCreative(true);
                ShowNextCreative();
            });
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            if ((_creatives == null) || (!_creatives.Locked) || (dlgUploadFile.ShowDialog(this) != DialogResult.OK))
                return;

            // The lock is kept until the upload ends; OneUploadEnded settles it.
            _playback.StopPlayback();
            _ftpUpload.UploadPage(_creatives.MetaTitleID, dlgUploadFile.FileName);
            // The session moves on before the upload has ended; the upload carries its own
            // meta_title_id, so SettleUpload acts on the right creative afterwards.
            _creatives.FinishProcessingCurrentMetaTitleID();
            CallWebService(ShowNextCreative);
        }

        private void ShowUploadStatus(int meta_title_id, string status)
        {
            lblUploadStatus.Text = String.Format("Upload of creative {0}: {1}", meta_title_id, status);
        }

        private void OneUploadEnded(int meta_title_id, bool uploadSuccessful)
        {
            ShowUploadStatus(meta_title_id, uploadSuccessful ? "uploaded" : "failed");
            // Run through CallWebService so that a failed service call is shown rather than thrown
            // out of the BeginInvoke callback.
            CallWebService(() => SettleUpload(meta_title_id, uploadSuccessful));
        }

        /// <summary>
        /// Success marks the creative uploaded; failure unlocks it without the skipped flag.
        /// </summary>
        private void SettleUpload(int meta_title_id, bool uploadSuccessful)
        {
            if (uploadSuccessful)
                _creatives.SetMetaTitleIDUploaded(meta_title_id);
            else
                _creatives.UnlockMetaTitleID(meta_title_id, false);
        }

        /// <summary>
        /// Playback is stopped even when no session exists.
        /// </summary>
        private void ReleaseCurrentCreative(bool skipped)
        {
            _playback.StopPlayback();
            if (_creatives != null)
                _creatives.UnlockMetaTitleID(skipped);
        }

        /// <summary>
        /// CallWebService - run web service calls; on failure show clsWebService.LastError.
        /// </summary>
        private bool CallWebService(Action calls)
        {
            // Any exception, not only a web service one, shows LastError. No caller in this form
            // uses the returned bool.
            try
            {
                calls();
                return (true);
            }
            catch (Exception)
            {
                MessageBox.Show(this, clsWebService.LastError, Text);
                return (false);
            }
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            if ((_creatives != null) && (_creatives.Locked))
            {
                // Plays the airplay currently held by _creatives, which btnUseAirplay_Click can
                // change.
                _playback.StartPlayback(_creatives.MetaTitleID, _creatives.FieldRecorderAddress, _creatives.StationID,
                                        _creatives.StartTime, _creatives.EndTime, _useVideoStoryboard);
                // A new playback is not paused, so the button goes back to Pause.
                btnPause.Text = "Pause";
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            // The button text follows this toggle: Continue while paused, Pause otherwise.
            if (_playback.Playing)
            {
                _playback.PausePlayback();
                btnPause.Text = "Continue";
            }
            else
            {
                _playback.ContinuePausedPlayback();
                btnPause.Text = "Pause";
            }
        }

        private void btnStop_Click(object sender, EventArgs e) { _playback.StopPlayback(); }
        /// <summary>
        /// The step sizes match the button texts: a tenth and five, backward or forward.
        /// </summary>
        private void btnBackTenth_Click(object sender, EventArgs e) { _playback.MovePlaypoint(-0.1); }
        private void btnAheadTenth_Click(object sender, EventArgs e) { _playback.MovePlaypoint(0.1); }
        private void btnBack5_Click(object sender, EventArgs e) { _playback.MovePlaypoint(-5); }
        private void btnAhead5_Click(object sender, EventArgs e) { _playback.MovePlaypoint(5); }
        private void btnBefore_Click(object sender, EventArgs e) { _playback.MoveBackBeforeAirplay(); }
        private void btnAfter_Click(object sender, EventArgs e) { _playback.MoveAheadPastAirplay(); }
        private void btnHome_Click(object sender, EventArgs e) { _playback.GoHome(); }
        private void btnEnd_Click(object sender, EventArgs e) { _playback.GoEnd(); }

        /// <summary>
        /// The timer is enabled from construction at 250 ms, so this runs before any session
        /// exists.
        /// </summary>
        private void tmrPlayback_Tick(object sender, EventArgs e)
        {
            DateTime playPoint;
            int duration;
            bool reachedEnd;
            // The label changes only when TimerCall returns true; for example "14:03:07  30 s
            // within airplay  (end)".
            if (_playback.TimerCall(out playPoint, out duration, out reachedEnd))
            {
                lblPlayPoint.Text = String.Format("{0:HH:mm:ss}  {1} s  {2}{3}", playPoint, duration,
                                                  _playback.PlayingWithinAirplay() ? "within airplay" : "outside airplay",
                                                  reachedEnd ? "  (end)" : "");
            }
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopped first so no tick runs while the form is torn down.
            tmrPlayback.Stop();
            // Unlocks the creative on screen without the skipped flag.
            CallWebService(() => ReleaseCurrentCreative(false));

            // Queued uploads are finished first; what is left is settled here.
            _ftpUpload.Exit(false);
            // Read after Exit(false) returns; each upload left there is settled with its own
            // Uploaded result.
            foreach (clsOneUpload oneUpload in _ftpUpload._processAfterExit)
            {
                CallWebService(() => SettleUpload(oneUpload.MetaTitleID, oneUpload.Uploaded));
            }
        }
    }
}

namespace UploadFMV
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.lblUser = new System.Windows.Forms.Label();
            this.lstMediasets = new System.Windows.Forms.ListBox();
            this.chkExcludeSkipped = new System.Windows.Forms.CheckBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.lblCreative = new System.Windows.Forms.Label();
            this.lstAirplays = new System.Windows.Forms.ListBox();
            this.btnUseAirplay = new System.Windows.Forms.Button();
            this.btnPlay = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnHome = new System.Windows.Forms.Button();
            this.btnEnd = new System.Windows.Forms.Button();
            this.btnBackTenth = new System.Windows.Forms.Button();
            this.btnAheadTenth = new System.Windows.Forms.Button();
            this.btnBack5 = new System.Windows.Forms.Button();
            this.btnAhead5 = new System.Windows.Forms.Button();
            this.btnBefore = new System.Windows.Forms.Button();
            this.btnAfter = new System.Windows.Forms.Button();
            this.lblPlayPoint = new System.Windows.Forms.Label();
            this.btnSkip = new System.Windows.Forms.Button();
            this.btnUpload = new System.Windows.Forms.Button();
            this.lblUploadStatus = new System.Windows.Forms.Label();
            this.tmrPlayback = new System.Windows.Forms.Timer(this.components);
            this.dlgUploadFile = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(12, 12);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(120, 20);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(138, 12);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(120, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(264, 10);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.Text = "Log in";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // lblUser
            // 
            this.lblUser.Location = new System.Drawing.Point(345, 15);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(275, 13);
            this.lblUser.Text = "Not logged in";
            this.lblUser.AutoSize = true;
            // 
            // lstMediasets
            // 
            this.lstMediasets.Location = new System.Drawing.Point(12, 45);
            this.lstMediasets.Name = "lstMediasets";
            this.lstMediasets.Size = new System.Drawing.Size(246, 95);
            // 
            // chkExcludeSkipped
            // 
            this.chkExcludeSkipped.Location = new System.Drawing.Point(264, 45);
            this.chkExcludeSkipped.Name = "chkExcludeSkipped";
            this.chkExcludeSkipped.Size = new System.Drawing.Size(160, 17);
            this.chkExcludeSkipped.Text = "Exclude skipped ads";
            this.chkExcludeSkipped.AutoSize = true;
            this.chkExcludeSkipped.Checked = true;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(264, 70);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // lblCreative
            // 
            this.lblCreative.Location = new System.Drawing.Point(12, 150);
            this.lblCreative.Name = "lblCreative";
            this.lblCreative.Size = new System.Drawing.Size(400, 115);
            this.lblCreative.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 
            // lstAirplays
            // 
            this.lstAirplays.Location = new System.Drawing.Point(420, 150);
            this.lstAirplays.Name = "lstAirplays";
            this.lstAirplays.Size = new System.Drawing.Size(200, 82);
            // 
            // btnUseAirplay
            // 
            this.btnUseAirplay.Location = new System.Drawing.Point(420, 240);
            this.btnUseAirplay.Name = "btnUseAirplay";
            this.btnUseAirplay.Size = new System.Drawing.Size(100, 23);
            this.btnUseAirplay.Text = "Use airplay";
            this.btnUseAirplay.Click += new System.EventHandler(this.btnUseAirplay_Click);
            // 
            // btnPlay
            // 
            this.btnPlay.Location = new System.Drawing.Point(12, 275);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(65, 23);
            this.btnPlay.Text = "Play";
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // btnPause
            // 
            this.btnPause.Location = new System.Drawing.Point(82, 275);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(65, 23);
            this.btnPause.Text = "Pause";
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(152, 275);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(65, 23);
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnHome
            // 
            this.btnHome.Location = new System.Drawing.Point(222, 275);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(65, 23);
            this.btnHome.Text = "Home";
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnEnd
            // 
            this.btnEnd.Location = new System.Drawing.Point(292, 275);
            this.btnEnd.Name = "btnEnd";
            this.btnEnd.Size = new System.Drawing.Size(65, 23);
            this.btnEnd.Text = "End";
            this.btnEnd.Click += new System.EventHandler(this.btnEnd_Click);
            // 
            // btnBackTenth
            // 
            this.btnBackTenth.Location = new System.Drawing.Point(12, 304);
            this.btnBackTenth.Name = "btnBackTenth";
            this.btnBackTenth.Size = new System.Drawing.Size(65, 23);
            this.btnBackTenth.Text = "<< 1/10";
            this.btnBackTenth.Click += new System.EventHandler(this.btnBackTenth_Click);
            // 
            // btnAheadTenth
            // 
            this.btnAheadTenth.Location = new System.Drawing.Point(82, 304);
            this.btnAheadTenth.Name = "btnAheadTenth";
            this.btnAheadTenth.Size = new System.Drawing.Size(65, 23);
            this.btnAheadTenth.Text = ">> 1/10";
            this.btnAheadTenth.Click += new System.EventHandler(this.btnAheadTenth_Click);
            // 
            // btnBack5
            // 
            this.btnBack5.Location = new System.Drawing.Point(152, 304);
            this.btnBack5.Name = "btnBack5";
            this.btnBack5.Size = new System.Drawing.Size(65, 23);
            this.btnBack5.Text = "-5 s";
            this.btnBack5.Click += new System.EventHandler(this.btnBack5_Click);
            // 
            // btnAhead5
            // 
            this.btnAhead5.Location = new System.Drawing.Point(222, 304);
            this.btnAhead5.Name = "btnAhead5";
            this.btnAhead5.Size = new System.Drawing.Size(65, 23);
            this.btnAhead5.Text = "+5 s";
            this.btnAhead5.Click += new System.EventHandler(this.btnAhead5_Click);
            // 
            // btnBefore
            // 
            this.btnBefore.Location = new System.Drawing.Point(292, 304);
            this.btnBefore.Name = "btnBefore";
            this.btnBefore.Size = new System.Drawing.Size(65, 23);
            this.btnBefore.Text = "Before";
            this.btnBefore.Click += new System.EventHandler(this.btnBefore_Click);
            // 
            // btnAfter
            // 
            this.btnAfter.Location = new System.Drawing.Point(362, 304);
            this.btnAfter.Name = "btnAfter";
            this.btnAfter.Size = new System.Drawing.Size(65, 23);
            this.btnAfter.Text = "After";
            this.btnAfter.Click += new System.EventHandler(this.btnAfter_Click);
            // 
            // lblPlayPoint
            // 
            this.lblPlayPoint.Location = new System.Drawing.Point(12, 337);
            this.lblPlayPoint.Name = "lblPlayPoint";
            this.lblPlayPoint.Size = new System.Drawing.Size(400, 13);
            this.lblPlayPoint.Text = "";
            this.lblPlayPoint.AutoSize = true;
            // 
            // btnSkip
            // 
            this.btnSkip.Location = new System.Drawing.Point(12, 360);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(75, 23);
            this.btnSkip.Text = "Skip";
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.Location = new System.Drawing.Point(93, 360);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(75, 23);
            this.btnUpload.Text = "Upload...";
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // lblUploadStatus
            // 
            this.lblUploadStatus.Location = new System.Drawing.Point(12, 395);
            this.lblUploadStatus.Name = "lblUploadStatus";
            this.lblUploadStatus.Size = new System.Drawing.Size(400, 13);
            this.lblUploadStatus.Text = "";
            this.lblUploadStatus.AutoSize = true;
            // 
            // tmrPlayback
            // 
            this.tmrPlayback.Enabled = true;
            this.tmrPlayback.Interval = 250;
            this.tmrPlayback.Tick += new System.EventHandler(this.tmrPlayback_Tick);
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(632, 420);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.lstMediasets);
            this.Controls.Add(this.chkExcludeSkipped);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.lblCreative);
            this.Controls.Add(this.lstAirplays);
            this.Controls.Add(this.btnUseAirplay);
            this.Controls.Add(this.btnPlay);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.btnEnd);
            this.Controls.Add(this.btnBackTenth);
            this.Controls.Add(this.btnAheadTenth);
            this.Controls.Add(this.btnBack5);
            this.Controls.Add(this.btnAhead5);
            this.Controls.Add(this.btnBefore);
            this.Controls.Add(this.btnAfter);
            this.Controls.Add(this.lblPlayPoint);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.lblUploadStatus);
            this.Name = "frmMain";
            this.Text = "UploadFMV";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.ListBox lstMediasets;
        private System.Windows.Forms.CheckBox chkExcludeSkipped;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Label lblCreative;
        private System.Windows.Forms.ListBox lstAirplays;
        private System.Windows.Forms.Button btnUseAirplay;
        private System.Windows.Forms.Button btnPlay;
        private System.Windows.Forms.Button btnPause;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnHome;
        private System.Windows.Forms.Button btnEnd;
        private System.Windows.Forms.Button btnBackTenth;
        private System.Windows.Forms.Button btnAheadTenth;
        private System.Windows.Forms.Button btnBack5;
        private System.Windows.Forms.Button btnAhead5;
        private System.Windows.Forms.Button btnBefore;
        private System.Windows.Forms.Button btnAfter;
        private System.Windows.Forms.Label lblPlayPoint;
        private System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.Button btnUpload;
        private System.Windows.Forms.Label lblUploadStatus;
        private System.Windows.Forms.Timer tmrPlayback;
        private System.Windows.Forms.OpenFileDialog dlgUploadFile;
    }
}

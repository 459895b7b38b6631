/*
 * Uploads local media files to an SFTP server using SSH.NET on one background worker thread.
 * UploadPage queues a clsOneUpload and signals the worker, which takes files from the head of the
 * queue and tries each up to three times. After each failed try it deletes the remote file. Start,
 * progress and end notifications are raised on the worker thread, so handlers run off the caller's
 * thread. Exit signals the worker, waits for it, and gathers both finished and unstarted items in
 * _processAfterExit for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace UploadFMV
{
    public class clsOneUpload
    {
        public int MetaTitleID { get; set; }
        public string LocalFileToUpload { get; set; }
        public string FTPFileToCreate { get; set; }
        public bool Uploaded { get; set; }

        public clsOneUpload(int meta_title_id, string localFileToUpload)
        {
            MetaTitleID = meta_title_id;
            LocalFileToUpload = localFileToUpload;

            string extension = Path.GetExtension(LocalFileToUpload);
            // The remote name is the ID plus the local extension with its dot, so ID 1234 and a
            // local clip.avi give 1234.avi.
            FTPFileToCreate = String.Format("{0}{1}", meta_title_id, extension);

            Uploaded = false;
        }
    }

    public class clsFTPUpload
    {
        // FTP server info
        private readonly string _ftpServer;
        private readonly string _ftpUsername;
        private readonly string _ftpPassword;
        private readonly string _ftpRemoteDir;

        // Thread control
        private Thread _workThread;
        /// <summary>
        /// Auto-reset signal: several Set calls while the worker is busy collapse into one wake-up.
        /// That is enough because the worker drains the whole queue each time.
        /// </summary>
        private readonly AutoResetEvent _workToDo;
        private bool _exitImmediately;
        /// <summary>
        /// The calling thread writes the exit flags, and the worker reads them between files and
        /// attempts.
        /// </summary>
        private bool _exitWhenFinished;

        // Thread events
        public delegate void DOneUploadStarted(int meta_title_id);
        public DOneUploadStarted EOneUploadStarted;
        public delegate void DOneUploadEnded(int meta_title_id, bool uploadSuccessful);
        public DOneUploadEnded EOneUploadEnded;
        public delegate void DOneUploadProgress(int meta_title_id, int percentUploaded);
        public DOneUploadProgress EOneUploadProgress;

        // List of files to upload
        private readonly List<clsOneUpload> _uploadFiles;
        /// <summary>
        /// Filled during and after Exit with items whose results no end event reported; Uploaded
        /// tells which ones completed.
        /// </summary>
        public readonly List<clsOneUpload> _processAfterExit;

        public clsFTPUpload(string ftpServer, string ftpUsername, string ftpPassword, string ftpRemoteDir)
        {
            _ftpServer = ftpServer;
            _ftpUsername = ftpUsername;
            _ftpPassword = ftpPassword;
            _ftpRemoteDir = ftpRemoteDir;

            _workToDo = new AutoResetEvent(false); // Initial state is blocking
            _uploadFiles = new List<clsOneUpload>();
            _processAfterExit = new List<clsOneUpload>();

            _exitImmediately = false;
            _exitWhenFinished = false;

            _workThread = new Thread(new ThreadStart(UploadLoop));
            _workThread.Start();
        }


        public void Dispose()
        {
            if (_workThread != null)
            {
                // Asks for an immediate stop and waits for the worker before tearing the thread
                // down.
                Exit(true);
                _workThread.Abort();
                _workThread.Join();
            }
        }

        public void Exit(bool immediately)
        {
            _exitImmediately = immediately;
            // An immediate exit stops after the current attempt, while a finish-mode exit lets the
            // worker drain the queue first.
            _exitWhenFinished = !immediately;
            _workToDo.Set();

            if (_workThread != null)
            {
                _workThread.Join();
            }

            // After the join, anything still queued was never attempted and is handed over with
            // Uploaded false.
            foreach (clsOneUpload oneUpload in _uploadFiles)
            {
                _processAfterExit.Add(oneUpload);
            }
        }

        public void UploadPage(int meta_title_id, string localFileToUpload)
        {
            // The queue is shared with the worker thread, so additions and removals take the same
            // lock.
            lock(this)
            {
                clsOneUpload oneUpload = new clsOneUpload(meta_title_id, localFileToUpload);
                _uploadFiles.Add(oneUpload);
            }
            _workToDo.Set();
        }

        private void UploadLoop()
        {
            while(!(_exitImmediately || _exitWhenFinished))
            {
                _workToDo.WaitOne();

                // In finish mode this inner loop continues until the queue is empty, and only then
                // does the outer condition end the thread.
                while ((!_exitImmediately) && (_uploadFiles.Count > 0))
                {
                    UploadOneFile();
                }
            }
        }

        private void UploadOneFile()
        {
            clsOneUpload oneUpload = null;
            string localFileToUpload = null;
            string ftpFileToCreate = null;
            lock (this)
            {
                // The head item stays queued while it is being uploaded and is removed only after
                // its result is known.
                oneUpload = _uploadFiles[0];
                localFileToUpload = oneUpload.LocalFileToUpload;
                ftpFileToCreate = oneUpload.FTPFileToCreate;
            }

            bool success = false;
            if ((EOneUploadStarted != null) && (!_exitImmediately) && (!_exitWhenFinished))
            {
                EOneUploadStarted(oneUpload.MetaTitleID);
            }

            // At most three tries. An immediate exit stops further tries, and the item is then
            // reported as unsuccessful.
            for (int attempt = 0; (!success) && (attempt < 3) && (!_exitImmediately); ++attempt)
            {
                success = FTPUpload(oneUpload.MetaTitleID, localFileToUpload, ftpFileToCreate);
                if (!success)
                {
                    DeleteFTPFile(ftpFileToCreate);
                }
            }

            // Once exit is requested the end event is not raised, and the result goes to
            // _processAfterExit instead.
            if ((_exitImmediately) || (_exitWhenFinished))
            {
                oneUpload.Uploaded = success;
                _processAfterExit.Add(oneUpload);
            }
            else if (EOneUploadEnded != null)
            {
                EOneUploadEnded(oneUpload.MetaTitleID, success);
            }

            lock (this)
            {
                _uploadFiles.Remove(oneUpload);
            }
        }

        private bool FTPUpload(int meta_title_id, string localFilePath, string ftpFileToCreate)
        {
            bool success = false;

            // Any connection, file or transfer exception is swallowed and reported as false.
            try
            {
                using (Renci.SshNet.SftpClient client = new Renci.SshNet.SftpClient(_ftpServer, _ftpUsername, _ftpPassword))
                {
                    try
                    {
                        client.Connect();

                        // The remote folder is created if missing. The file path is the folder
                        // text plus the name, with no separator inserted.
                        if (!client.Exists(_ftpRemoteDir))
                            client.CreateDirectory(_ftpRemoteDir);

                        using (FileStream fileStream = new FileStream(localFilePath, FileMode.Open, FileAccess.Read))
                        {
                            // SSH.NET reports the bytes sent on other threads, after the stream may be closed.
                            long fileLength = fileStream.Length;
                            client.UploadFile(fileStream, _ftpRemoteDir + ftpFileToCreate, (bytesSent) =>
                            {
                                // Percent from bytes sent: 512000 of 2048000 bytes gives 25.
                                if (EOneUploadProgress != null)
                                    EOneUploadProgress(meta_title_id, (int)((long)bytesSent * 100 / fileLength));
                            });
                            fileStream.Close();
                        }

                        client.Disconnect();
                        success = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            return (success);
        }

        private void DeleteFTPFile(string ftpFileName)
        {
            try
            {
                using (Renci.SshNet.SftpClient client = new Renci.SshNet.SftpClient(_ftpServer, _ftpUsername, _ftpPassword))
                {
                    try
                    {
                        client.Connect();
                        // A failed delete is ignored, for example when no remote file was created.
                        client.DeleteFile(_ftpRemoteDir + ftpFileName);
                        client.Disconnect();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Checks clsFTPUpload's background queue against the SFTP server named in the config settings.
 * Uploads are queued with UploadPage and reported through the EOneUpload callbacks, and SSH.NET
 * reads them back to compare bytes. Each test builds its own uploader and ends with Exit: true
 * after it has waited for the ended callback, false to stop while uploads are still queued.
 */
using System;
using System.IO;
using System.Threading;
using Renci.SshNet;
using Xunit;

namespace UploadFMV.Tests
{
    /// <summary>
    /// The background upload through clsFTPUpload against the SFTP server that stubs/sftp starts.
    /// </summary>
    public class FTPUploadTests
    {
        private static clsFTPUpload NewFTPUpload()
        {
            return (new clsFTPUpload(TestSettings.Get("FTPServer"), TestSettings.Get("FTPUsername"),
                                     TestSettings.Get("FTPPassword"), TestSettings.Get("FTPRemoteDir")));
        }

        /// <summary>
        /// Joins the remote directory setting and the file name with no separator, so the setting
        /// must end with one.
        /// </summary>
        private static byte[] ReadUploadedFile(string ftpFileName)
        {
            using (SftpClient client = new SftpClient(TestSettings.Get("FTPServer"), TestSettings.Get("FTPUsername"),
                                                      TestSettings.Get("FTPPassword")))
            {
                client.Connect();
                return (client.ReadAllBytes(TestSettings.Get("FTPRemoteDir") + ftpFileName));
            }
        }

        /// <summary>
        /// Writes size random bytes to a temp file of that name, replacing any earlier one, so a
        /// byte comparison catches a wrong or partial upload.
        /// </summary>
        private static string LocalFile(string name, int size)
        {
            string localFile = Path.Combine(Path.GetTempPath(), name);
            byte[] contents = new byte[size];
            new Random().NextBytes(contents);
            File.WriteAllBytes(localFile, contents);
            return (localFile);
        }

        [Fact]
        public void QueuedFileArrivesUnderItsMetaTitleIDWithProgress()
        {
            string localFile = LocalFile("uploadfmv-test.avi", 300000);
            string events = "";
            int percentUploaded = 0;
            ManualResetEvent ended = new ManualResetEvent(false);
            clsFTPUpload ftpUpload = NewFTPUpload();
            ftpUpload.EOneUploadStarted = (meta_title_id) => events += "started " + meta_title_id + ";";
            // Keeps the highest percent seen, under a lock, because the callbacks run apart from
            // the test thread that reads the value.
            ftpUpload.EOneUploadProgress = (meta_title_id, percent) => { lock (ended) percentUploaded = Math.Max(percentUploaded, percent); };
            ftpUpload.EOneUploadEnded = (meta_title_id, uploadSuccessful) => { events += "ended " + meta_title_id + " " + uploadSuccessful + ";"; ended.Set(); };

            // Another program reads the file meanwhile and lets others only read it.
            using (new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The file is held open with read sharing only, so the upload must open it just
                // for reading; it is stored as 9101 plus the file's extension.
                ftpUpload.UploadPage(9101, localFile);
                Assert.True(ended.WaitOne(60000));
            }
            ftpUpload.Exit(true);
            // Exactly one start and one successful end, in that order.
            Assert.Equal("started 9101;ended 9101 True;", events);
            // Progress may arrive after the ended callback, so the wait for 100 percent allows 5
            // more seconds.
            Assert.True(SpinWait.SpinUntil(() => percentUploaded == 100, 5000));
            Assert.Equal(File.ReadAllBytes(localFile), ReadUploadedFile("9101.avi"));
        }

        [Fact]
        public void MissingLocalFileEndsUnsuccessful()
        {
            bool? uploadSuccessful = null;
            ManualResetEvent ended = new ManualResetEvent(false);
            clsFTPUpload ftpUpload = NewFTPUpload();
            ftpUpload.EOneUploadEnded = (meta_title_id, successful) => { uploadSuccessful = successful; ended.Set(); };

            // A missing local file is reported through the ended callback with false, not by an
            // exception from UploadPage.
            ftpUpload.UploadPage(9102, Path.Combine(Path.GetTempPath(), "uploadfmv-missing.avi"));
            Assert.True(ended.WaitOne(60000));
            ftpUpload.Exit(true);
            Assert.False(uploadSuccessful);
        }

        [Fact]
        public void ExitDrainsTheQueueAndHandsBackTheUploads()
        {
            bool endedRaised = false;
            clsFTPUpload ftpUpload = NewFTPUpload();
            ftpUpload.EOneUploadEnded = (meta_title_id, successful) => endedRaised = true;
            ftpUpload.UploadPage(9103, LocalFile("uploadfmv-first.wav", 1000));
            ftpUpload.UploadPage(9104, LocalFile("uploadfmv-second.avi", 1000));

            // Exit(false) raises no ended callback. The queued uploads are left in
            // _processAfterExit in queue order, each marked Uploaded, and the second file is on
            // the server.
            ftpUpload.Exit(false);
            Assert.False(endedRaised);
            Assert.Equal(new[] { 9103, 9104 }, ftpUpload._processAfterExit.ConvertAll(oneUpload => oneUpload.MetaTitleID));
            Assert.True(ftpUpload._processAfterExit.TrueForAll(oneUpload => oneUpload.Uploaded));
            Assert.Equal(1000, ReadUploadedFile("9104.avi").Length);
        }
    }
}

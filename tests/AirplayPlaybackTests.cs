/*
 * Drives clsAirplayPlayback through seeks, region changes and stop, reading the play point back
 * through TimerCall after each step. The first two tests check where seeks land against the
 * airplay's START and END. The third passes false, an offline directory and a player executable,
 * and checks the process that playback starts through the log that process writes. Play points
 * move with the clock, so most expected times are ranges of one or two seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UploadFMV.Tests
{
    public class AirplayPlaybackTests
    {
        private static readonly DateTime START = new DateTime(2026, 12, 1, 18, 10, 0);
        private static readonly DateTime END = START.AddSeconds(30);

        /// <summary>
        /// Fails the test unless TimerCall succeeds, then returns its play point and end flag; the
        /// duration it also reports is dropped.
        /// </summary>
        private static DateTime PlayPoint(clsAirplayPlayback playback, out bool reachedEnd)
        {
            DateTime playPoint;
            int duration;
            Assert.True(playback.TimerCall(out playPoint, out duration, out reachedEnd));
            return (playPoint);
        }

        [Fact]
        public void SeeksStayInsideTheRegionAndBeforeAfterWidenIt()
        {
            clsAirplayPlayback playback = new clsAirplayPlayback(true, "", "");
            bool reachedEnd;
            Assert.True(playback.StartPlayback(101, "127.0.0.1", 7, START, END, true));
            Assert.True(playback.MovePlaypoint(5));
            // The seek of 5 from START is expected 5 to 6 seconds in; the extra second covers time
            // that runs between the seek and the read.
            Assert.InRange(PlayPoint(playback, out reachedEnd), START.AddSeconds(5), START.AddSeconds(6));
            Assert.True(playback.PlayingWithinAirplay());

            // Seeks stop at the airplay's ends; the end pauses and TimerCall reports it.
            Assert.False(playback.MovePlaypoint(2.0));
            Assert.Equal(END, PlayPoint(playback, out reachedEnd));
            Assert.True(reachedEnd);
            Assert.False(playback.Playing);
            Assert.False(playback.MovePlaypoint(-60));
            Assert.Equal(START, PlayPoint(playback, out reachedEnd));

            // Before widens the region back, so a seek before the airplay stays there.
            playback.MoveBackBeforeAirplay();
            Assert.True(playback.MovePlaypoint(-100));
            // After MoveBackBeforeAirplay a seek of -100 is not stopped at START: the point lands
            // 104 to 105 seconds before it, and PlayingWithinAirplay turns false.
            Assert.InRange(PlayPoint(playback, out reachedEnd), START.AddSeconds(-105), START.AddSeconds(-104));
            Assert.False(playback.PlayingWithinAirplay());

            // After plays on past the airplay end.
            playback.MoveAheadPastAirplay();
            Thread.Sleep(5500);
            // After 5.5 seconds of play the point is expected between END and 2 seconds past it,
            // with reachedEnd false, since END no longer stops play.
            Assert.InRange(PlayPoint(playback, out reachedEnd), END, END.AddSeconds(2));
            Assert.False(reachedEnd);

            playback.GoHome();
            Assert.InRange(PlayPoint(playback, out reachedEnd), START, START.AddSeconds(1));
            playback.StopPlayback();
            Assert.False(playback.PlayingOrPaused);
        }

        [Fact]
        public void StepsReachTheEndOfAnAirplayWithFractionalSecondsAndThenWrapToItsStart()
        {
            clsAirplayPlayback playback = new clsAirplayPlayback(true, "", "");
            bool reachedEnd;
            // This airplay ends half a second past a whole second, so seeks must reach that exact
            // fraction, not a rounded END.
            Assert.True(playback.StartPlayback(101, "127.0.0.1", 7, START, END.AddSeconds(0.5), true));
            Assert.False(playback.MovePlaypoint(2.0));
            Assert.Equal(END.AddSeconds(0.5), PlayPoint(playback, out reachedEnd));
            Assert.True(reachedEnd);
            // From the end, a small forward seek returns true and wraps to START instead of
            // staying at the end.
            Assert.True(playback.MovePlaypoint(0.1));
            Assert.InRange(PlayPoint(playback, out reachedEnd), START, START.AddSeconds(1));
            Assert.False(playback.MovePlaypoint(60));
            Assert.Equal(END.AddSeconds(0.5), PlayPoint(playback, out reachedEnd));
            playback.StopPlayback();
        }

        [Fact]
        public void WithoutProxyTheMediaPlayerPlaysTheOfflineFile()
        {
            string player = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "recordingplayer");
            // Deletes any earlier run's log, so the wait below only sees what this run's player
            // writes.
            File.Delete(player + ".log");
            clsAirplayPlayback playback = new clsAirplayPlayback(false, "offline/", player);

            Assert.True(playback.StartPlayback(101, "127.0.0.1", 7, START, END, true));
            // Waits up to 10 seconds for a log line ending in a newline, so the record is read
            // whole; its first field is the player's process id and its second the file it was
            // given.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(player + ".log") && File.ReadAllText(player + ".log").EndsWith("\n"), 10000));
            string[] record = File.ReadAllText(player + ".log").Trim().Split(' ');
            Assert.Equal("offline/101.avi", record[1]);
            Assert.False(playback.MovePlaypoint(0.1));

            Process process = Process.GetProcessById(int.Parse(record[0]));
            playback.StopPlayback();
            // StopPlayback must end the player process within 10 seconds.
            Assert.True(process.WaitForExit(10000));
        }
    }
}

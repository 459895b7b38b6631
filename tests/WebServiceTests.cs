/*
 * Logs in with clsWebService and walks a mediaset's creatives with clsCreatives, checking the
 * rights, locks, skips and uploads the service keeps. Walk runs Initialize and then
 * GetNextCreativeToProcess, and returns the creatives holding the first one it got. A lock, skip
 * mark or upload left by one walk changes what the next walk on that mediaset returns.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace UploadFMV.Tests
{
    /// <summary>
    /// Login, mediasets, the creative walk and other airplays through clsWebService and clsCreatives
    /// against the web service stand-in; each test walks its own mediaset.
    /// </summary>
    public class WebServiceTests
    {
        /// <summary>
        /// Fails the test unless the login is Good, so later calls run as a known user.
        /// </summary>
        private static clsWebService LogIn(string username, string password)
        {
            clsUserInfo userInfo;
            clsWebService wService = new clsWebService(username, password, TestSettings.Get("WebServiceURL"));
            Assert.Equal(eLoginResults.Good, wService.VerifyUserAndGetUsersRights(out userInfo));
            return (wService);
        }

        private static clsCreatives Walk(clsWebService wService, int mediaset_id, eSessionMode sessionMode)
        {
            clsCreatives creatives = new clsCreatives(wService, mediaset_id, sessionMode);
            Assert.True(creatives.Initialize());
            Assert.True(creatives.GetNextCreativeToProcess());
            return (creatives);
        }

        [Fact]
        public void LogInGivesTheUsersRightsAndAWrongPasswordIsRefused()
        {
            clsUserInfo userInfo;
            clsWebService wService = new clsWebService("bob", "bob2", TestSettings.Get("WebServiceURL"));
            Assert.Equal(eLoginResults.Good, wService.VerifyUserAndGetUsersRights(out userInfo));
            Assert.Equal(2, userInfo.UserID);
            Assert.True(userInfo.AllowFAA && userInfo.EnableVerifyMusic);
            Assert.False(userInfo.EnableSpotTitleCreation);

            clsWebService wrongPassword = new clsWebService("bob", "alice1", TestSettings.Get("WebServiceURL"));
            Assert.Equal(eLoginResults.InvalidLogin, wrongPassword.VerifyUserAndGetUsersRights(out userInfo));
            // After a refused login, later calls throw, and the error text is kept in the static
            // LastError, which every instance shares.
            Assert.ThrowsAny<Exception>(() => wrongPassword.GET_Mediasets_for_Medium(1));
            Assert.StartsWith("Error: clsWebService.GET_Mediasets_for_Medium()", clsWebService.LastError);
        }

        [Fact]
        public void MediasetsAreThoseOfTheMedium()
        {
            DataSet dsMediasets = LogIn("alice", "alice1").GET_Mediasets_for_Medium(1);
            // Medium 1 has mediasets 11 to 14, in that order.
            Assert.Equal(new[] { 11, 12, 13, 14 }, dsMediasets.Tables[0].Rows.Cast<DataRow>().Select(dr => (int)dr["mediaset_id"]));
        }

        [Fact]
        public void WalkLocksACreativeThatAnotherUserCannotHave()
        {
            clsCreatives aliceCreatives = Walk(LogIn("alice", "alice1"), 12, eSessionMode.ExcludeSkippedAds);
            Assert.Equal(201, aliceCreatives.MetaTitleID);
            Assert.Equal(2011, aliceCreatives.AircheckID);
            Assert.Equal("Sun Travel", aliceCreatives.AccountName);
            Assert.Equal(new DateTime(2026, 12, 8, 9, 0, 20), aliceCreatives.EndTime);
            Assert.Equal(7, aliceCreatives.StationID);

            // The first user's walk holds 201 locked, so the second user's walk on the same
            // mediaset starts at 202. With nothing left after it, his next step returns false and
            // leaves him holding no lock.
            clsCreatives bobCreatives = Walk(LogIn("bob", "bob2"), 12, eSessionMode.ExcludeSkippedAds);
            Assert.Equal(202, bobCreatives.MetaTitleID);
            Assert.False(bobCreatives.GetNextCreativeToProcess());
            Assert.False(bobCreatives.Locked);
        }

        [Fact]
        public void SkippedCreativeIsLeftOutOnlyWhenExcludingSkippedAds()
        {
            clsWebService wService = LogIn("alice", "alice1");
            clsCreatives creatives = Walk(wService, 13, eSessionMode.ExcludeSkippedAds);
            Assert.Equal(301, creatives.MetaTitleID);
            // Unlocking with true marks 301 skipped, so the next walk that excludes skipped ads
            // starts at 302.
            creatives.UnlockMetaTitleID(true);

            creatives = Walk(wService, 13, eSessionMode.ExcludeSkippedAds);
            Assert.Equal(302, creatives.MetaTitleID);
            creatives.UnlockMetaTitleID(false);

            // A walk that includes skipped ads starts at 301 again.
            Assert.Equal(301, Walk(wService, 13, eSessionMode.IncludeSkippedAds).MetaTitleID);
        }

        [Fact]
        public void UploadedCreativeIsGoneFromTheNextWalk()
        {
            clsWebService wService = LogIn("alice", "alice1");
            clsCreatives creatives = Walk(wService, 14, eSessionMode.IncludeSkippedAds);
            Assert.Equal(401, creatives.MetaTitleID);
            // Marking 401 uploaded takes it out of later walks, including another user's.
            creatives.SetMetaTitleIDUploaded();

            Assert.Equal(402, Walk(LogIn("bob", "bob2"), 14, eSessionMode.IncludeSkippedAds).MetaTitleID);
        }

        [Fact]
        public void AnotherAirplayReplacesTheHeldOnesDetails()
        {
            clsWebService wService = LogIn("alice", "alice1");
            clsCreatives creatives = Walk(wService, 11, eSessionMode.ExcludeSkippedAds);
            // Lists the three airplays of the held meta title; the test takes the second one.
            DataTable dtAircheckIDs = wService.CAD_GetACIDsForMetaTitleID(creatives.MetaTitleID).Tables[0];
            Assert.Equal(3, dtAircheckIDs.Rows.Count);

            DataRow dr = dtAircheckIDs.Rows[1];
            // Passes the row's fields, with the times as strings that come back parsed in
            // StartTime. Only the airplay's details change; the meta title and its lock stay as
            // they were.
            creatives.UpdateAircheckID((int)dr["aircheck_id"], (string)dr["accountName"], (string)dr["parentName"], (string)dr["className"],
                                       (string)dr["start_time"], (string)dr["end_time"], (int)dr["duration"], (int)dr["station_id"],
                                       (string)dr["station"], (string)dr["market"], (string)dr["external_field_recorder_address"]);
            Assert.Equal(1012, creatives.AircheckID);
            Assert.Equal(new DateTime(2026, 12, 2, 20, 45, 15), creatives.StartTime);
            Assert.Equal("WTVB", creatives.Station);
            Assert.Equal(101, creatives.MetaTitleID);
            Assert.True(creatives.Locked);
        }
    }
}

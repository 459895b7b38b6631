/*
 * Wraps the generated SOAP proxy for the upload service. The constructor points the proxy at the
 * service page under the given base address, and every call passes the stored user name and
 * password. Lock, unlock and upload calls also pass the user ID captured by a successful login, so
 * VerifyUserAndGetUsersRights(out) must succeed first or 0 is sent. Each wrapper records a message
 * with its arguments in the static _LastError and rethrows, so failures still reach the caller
 * while LastError keeps a readable description. clsUserInfo carries the rights flags read from the
 * login row.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace UploadFMV
{
    /// <summary>
    /// clsUserInfo - member variables contain information about the user and rights.
    /// </summary>
    public class clsUserInfo
    {
        public string UserName { get; set; }
        public int UserID { get; set; }
        public bool EnableProgrammingTitleCreation { get; set; }
        public bool EnableSpotTitleCreation { get; set; }
        public bool EnableCleanupTitles { get; set; }
        public bool EnableVerifyMusic { get; set; }
        public bool EnableVerifySpots { get; set; }
        public bool EnableVerifyJunk { get; set; }
        public bool EnableVerifyVerifier { get; set; }
        public bool EnableAltFingerprinting { get; set; }
        public bool EnableImportEdit { get; set; }
        public bool AllowFAA { get; set; }
        public bool EnableCATTitling { get; set; }
        public bool EnableCATVerification { get; set; }
        public bool EnableCATManagerReview { get; set; }
    }

    /// <summary>
    /// clsWebService - provides access to the upload web service.
    /// </summary>
    public class clsWebService
    {
        private UploadFMV.localhost.Service1 _webService;
        private string _username;
        private string _password;
        private string _URL;
        private string _serviceSite;
        private const string WEBSERVICEFILE = "UploadFMVWS/Service1.asmx";
        /// <summary>
        /// Static, so every instance shares the last error and it can be read without an instance.
        /// </summary>
        private static string _LastError = "";

        /// <summary>
        /// Set only by a Good login result; stays 0 until then.
        /// </summary>
        private int _user_id;

        /// <summary>
        /// clsWebService constructor.
        /// </summary>
        public clsWebService(string username, string password, string URL)
        {
            _webService = new UploadFMV.localhost.Service1();
            _webService.Timeout = -1; // No timeout

            SaveLoginData(username, password, URL);
        }

        private void SaveLoginData(string username, string password, string URL)
        {
            _username = username;
            _password = password;
            _URL = URL;

            _serviceSite = _URL;
            // A slash is added only when missing, so a base of x or x/ both give
            // x/UploadFMVWS/Service1.asmx. An empty base string throws because index -1 is read.
            if (_URL[_URL.Length-1] != '/')
            {
                _serviceSite += "/";
            }
            _serviceSite += WEBSERVICEFILE;

            _webService.Url = _serviceSite;
        }

        /// <summary>
        /// VerifyUserAndGetUsersRights - try to log in the user.
        /// </summary>
        public eLoginResults VerifyUserAndGetUsersRights(out clsUserInfo userInfo)
        {
            // Calls the service, then turns the returned row into a result code and user info;
            // exceptions from either step propagate.
            DataSet dsUserInfo = VerifyUserAndGetUsersRights();
            return (GetUserInfoFromDataSet(dsUserInfo, out userInfo));
        }

        /// <summary>
        /// VerifyUserAndGetUsersRights - access the web service.
        /// </summary>
        public DataSet VerifyUserAndGetUsersRights()
        {
            // Returns the raw data set without setting the user ID; only the out overload does
            // that.
            DataSet dsUserInfo = null;
            try
            {
                dsUserInfo = _webService.VerifyUserAndGetUsersRights(_username, _password);
            }
            catch (Exception ex)
            {
                _LastError = String.Format("Error: clsWebService.VerifyUserAndGetUsersRights()\n{0}", ex.Message);
                throw;
            }
            return (dsUserInfo);
        }

        /// <summary>
        /// GetUserInfoFromDataSet - get user info from the dataset returned by the web service.
        /// </summary>
        private eLoginResults GetUserInfoFromDataSet(DataSet dsUserInfo, out clsUserInfo userInfo)
        {
            // The result is InvalidLogin when the set has no table or no rows.
            eLoginResults loginResult = eLoginResults.InvalidLogin;
            // userInfo is always a new object, and it keeps its default values unless the result
            // is Good.
            userInfo = new clsUserInfo();
            try
            {
                if (dsUserInfo.Tables.Count > 0 && dsUserInfo.Tables[0].Rows.Count > 0)
                {
                    // verifyCode is unboxed straight to eLoginResults, so it must hold a value of
                    // the enum's underlying type.
                    loginResult = (eLoginResults)dsUserInfo.Tables[0].Rows[0]["verifyCode"];

                    if (loginResult == eLoginResults.Good)
                    {
                        // Direct casts throw on a null or mistyped column; the catch below records
                        // that exception and rethrows it.
                        _user_id = (int)dsUserInfo.Tables[0].Rows[0]["user_id"];
                        userInfo.UserName = _username;
                        userInfo.UserID = _user_id;
                        userInfo.EnableProgrammingTitleCreation = (bool)dsUserInfo.Tables[0].Rows[0]["EnableProgrammingTitleCreation"];
                        userInfo.EnableSpotTitleCreation = (bool)dsUserInfo.Tables[0].Rows[0]["EnableSpotTitleCreation"];
                        userInfo.EnableCleanupTitles = (bool)dsUserInfo.Tables[0].Rows[0]["EnableCleanupTitles"];
                        userInfo.EnableVerifyMusic = (bool)dsUserInfo.Tables[0].Rows[0]["EnableVerifyMusic"];
                        userInfo.EnableVerifySpots = (bool)dsUserInfo.Tables[0].Rows[0]["EnableVerifySpots"];
                        userInfo.EnableVerifyJunk = (bool)dsUserInfo.Tables[0].Rows[0]["EnableVerifyJunk"];
                        userInfo.EnableVerifyVerifier = (bool)dsUserInfo.Tables[0].Rows[0]["EnableVerifyVerifier"];
                        userInfo.EnableAltFingerprinting = (bool)dsUserInfo.Tables[0].Rows[0]["EnableAltFingerprinting"];
                        userInfo.EnableImportEdit = (bool)dsUserInfo.Tables[0].Rows[0]["EnableImportEdit"];
                        userInfo.AllowFAA = (bool)dsUserInfo.Tables[0].Rows[0]["AllowFAA"];
                        userInfo.EnableCATTitling = (bool)dsUserInfo.Tables[0].Rows[0]["EnableCATTitling"];
                        userInfo.EnableCATVerification = (bool)dsUserInfo.Tables[0].Rows[0]["EnableCATVerification"];
                        userInfo.EnableCATManagerReview = (bool)dsUserInfo.Tables[0].Rows[0]["EnableCATManagerReview"];

                        // A successful login clears any earlier error text.
                        _LastError = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // A null data set also lands here, as a NullReferenceException from the Tables
                // access.
                _LastError = String.Format("Error: clsWebService.GetUserInfoFromDataSet()\n{0}", ex.Message);
                throw;
            }
            return (loginResult);
        }

        /// <summary>
        /// GetMetaTitleIDsToProcess - Get a list of meta_title_id's to process.
        /// </summary>
        public DataSet GetMetaTitleIDsToProcess(int mediasetID, bool excludeSkipped)
        {
            DataSet dsMetaTitleIDs = null;
            try
            {
                // The flag is passed through unchanged, and the error text records both arguments.
                dsMetaTitleIDs = _webService.GetMetaTitleIDsToProcess3(_username, _password, mediasetID, excludeSkipped);
            }
            catch (Exception ex)
            {
                _LastError = String.Format("Error: clsWebService.GetMetaTitleIDsToProcess()\nmediasetID {0}\nexcludeSkipped {1}\n{2}", 
                                           mediasetID, excludeSkipped, ex.Message);
                throw;
            }
            return (dsMetaTitleIDs);
        }

        /// <summary>
        /// LockMetaTitleID - Lock a meta_title_id to process.
        /// </summary>
        public DataSet LockMetaTitleID(int meta_title_id, bool excludeSkipped)
        {
            DataSet dsAirplayInfo = null;
            try
            {
                // Sends the user ID set at login along with the credentials; a returned row holds
                // the airplay details that clsCreatives reads.
                dsAirplayInfo = _webService.LockMetaTitleID2(_username, _password, _user_id, meta_title_id, excludeSkipped);
            }
            catch (Exception ex)
            {
                _LastError = String.Format("Error: clsWebService.LockMetaTitleID()\nmeta_title_id {0}\nexcludeSkipped {1}\n{2}", 
                                           meta_title_id, excludeSkipped, ex.Message);
                throw;
            }
            return (dsAirplayInfo);
        }

        /// <summary>
        /// UnlockMetaTitleID - Unlock a meta_title_id to process.
        /// </summary>
        public void UnlockMetaTitleID(int meta_title_id, bool skipped)
        {
            try
            {
                // Passes the skipped flag through unchanged. Nothing is returned, so a failure
                // shows only as an exception.
                _webService.UnlockMetaTitleID2(_username, _password, _user_id, meta_title_id, skipped);
            }
            catch (Exception ex)
            {
                _LastError = String.Format("Error: clsWebService.UnlockMetaTitleID()\nmeta_title_id {0}\nskipped {1}\n{2}", 
                                           meta_title_id, skipped, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// SetMetaTitleIDUploaded - 'Unlock' a meta_title_id and set into data as 'uploaded'.
        /// </summary>
        public void SetMetaTitleIDUploaded(int meta_title_id)
        {
            try
            {
                // Like the lock and unlock calls, this sends the user ID set at login.
                _webService.SetMetaTitleIDUploaded(_username, _password, _user_id, meta_title_id);
            }
            catch (Exception ex)
            {
                _LastError = String.Format("Error: clsWebService.SetMetaTitleIDUploaded()\nmeta_title_id {0}\n{1}", 
                                           meta_title_id, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// CAD_GetACIDsForMetaTitleID - Get ac_ids for a given meta_title_id.
        /// </summary>
        public DataSet CAD_GetACIDsForMetaTitleID(int meta_title_id)
        {
            DataSet dsAircheckIDs = null;
            try
            {
                // Unlike the lock calls, this call and GET_Mediasets_for_Medium send only the
                // credentials and their own argument, so they do not depend on a login having set
                // the user ID.
                dsAircheckIDs = _webService.CAD_GetACIDsForMetaTitleID(_username, _password, meta_title_id);
            }
            catch (Exception ex)
            {
                _LastError = String.Format("Error: clsWebService.CAD_GetACIDsForMetaTitleID()\nmeta_title_id {0}\n{1}", 
                                           meta_title_id, ex.Message);
                throw;
            }
            return (dsAircheckIDs);
        }

        /// <summary>
        /// GET_Mediasets_for_Medium - Get a list of mediasets for the passed medium.
        /// </summary>
        public DataSet GET_Mediasets_for_Medium(int medium_id)
        {
            DataSet dsMediasets = null;
            try
            {
                dsMediasets = _webService.GET_Mediasets_for_Medium(_username, _password, medium_id);
            }
            catch (Exception ex)
            {
                _LastError = String.Format("Error: clsWebService.GET_Mediasets_for_Medium()\nmedium_id {0}\n{1}", 
                                           medium_id, ex.Message);
                throw;
            }
            return (dsMediasets);
        }

        /// <summary>
        /// LastError - 'get' the last error that occurred.
        /// </summary>
        public static string LastError { get { return (_LastError); } }

        /// <summary>
        /// SetLastError - set the last error.
        /// </summary>
        public void SetLastError(string lastError)
        {
            // An instance method that writes the shared static field, so every instance sees the
            // text it sets.
            _LastError = lastError;
        }

    }
}

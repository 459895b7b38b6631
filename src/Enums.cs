namespace UploadFMV
{
    /// <summary>
    /// eLoginResults - the verifyCode that the web service returns for a login.
    /// </summary>
    public enum eLoginResults
    {
        Good,
        InvalidLogin
    };

    /// <summary>
    /// eSessionMode - whether creatives skipped before are walked again.
    /// </summary>
    public enum eSessionMode
    {
        ExcludeSkippedAds,
        IncludeSkippedAds
    };
}

namespace Utilities.OperatingSystem
{
    /// <summary>
    /// NOT_SET is the default value. The Windows releases follow in release order, so a comparison
    /// such as "&gt;= WIN8_WIN2012SERVER" means Windows 8 or later.
    /// </summary>
    public enum OSVersion
    {
        NOT_SET = 0,
        UNKNOWN,
        WINCE,
        WIN31,
        NT351,
        WIN95,
        NT40,
        WIN98,
        WIN2000,
        WINME,
        WINXP,
        WIN2003,
        VISTA_WIN2008SERVER,
        WIN7_WIN2008SERVER_R2,
        WIN8_WIN2012SERVER,
        WIN81_WIN2012SERVER_R2,
        WIN10,
        WIN11
    }
}

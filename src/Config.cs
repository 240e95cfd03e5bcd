/*
 * Declares shared compile-time constants: a half-second check interval, a prefab folder prefix,
 * and external social and website links.
 */
using UnityEngine;

public static class Config
{
    #region General
    public const float CHECK_TIME = 0.5f;
    /// <summary>
    /// Ends with a slash, so a prefab name can be appended directly.
    /// </summary>
    public const string PREFAB_PATH = "Prefab/";
#endregion

    #region External

    public const string FACEBOOK = "https://www.facebook.com/exampleapp";
    public const string YOUTUBE = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID";
    public const string WEBSITE = "http://www.exampleapp.example";
    #endregion
}

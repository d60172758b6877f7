using UnityEngine;

/// <summary>
/// The game's version code as it was when the player last ran it, kept in PlayerPrefs; 0 when no
/// version was stored yet.
/// </summary>
public static class VersionInfoHandler
{
    private const string KEY_LAST_VERSION_CODE = "keyLastVersionCode";

    public static int GetLastVersionCode()
    {
        return PlayerPrefs.GetInt(KEY_LAST_VERSION_CODE, 0);
    }
}

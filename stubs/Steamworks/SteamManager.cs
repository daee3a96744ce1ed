// Stand-in for the Steamworks.NET SteamManager behaviour (the Steam client is not here).
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    /// <summary>The stand-in client is always running.</summary>
    public static bool Initialized => true;
}

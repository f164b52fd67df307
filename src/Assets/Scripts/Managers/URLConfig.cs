using System;

public static class URLConfig
{
    // The game's cloud functions; the setting GAME_CLOUD_URL points them at a server, by default on this machine.
    public static string ROOT_CLOUD_URL => Environment.GetEnvironmentVariable("GAME_CLOUD_URL") ?? "http://localhost:5001";

    public const string POST_GETSERVERTIME = "getServerTime";
}

// Stand-in for the game's cloud functions server (URLConfig.ROOT_CLOUD_URL), a game server that is not rebuilt: it
// answers the one function the game calls, GET getServerTime, with the current UTC time as text that DateTime.TryParse
// reads. It listens where the setting GAME_CLOUD_URL points, by default on this machine as the game's default.
using System;
using System.Globalization;
using System.Net;
using System.Text;

public static class Program
{
    public static void Main()
    {
        string root = (Environment.GetEnvironmentVariable("GAME_CLOUD_URL") ?? "http://localhost:5001").TrimEnd('/') + "/";
        string serverTimePath = new Uri(root + "getServerTime").AbsolutePath;
        var listener = new HttpListener();
        listener.Prefixes.Add(root);
        listener.Start();
        Console.WriteLine("Cloud functions listening at " + root);
        while (true)
        {
            var context = listener.GetContext();
            bool serverTime = context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == serverTimePath;
            string body = serverTime ? DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) : "Not found";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = serverTime ? 200 : 404;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}

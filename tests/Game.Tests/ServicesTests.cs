using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Database;
using UnityEngine;
using Xunit;

/// <summary>The online services: the cloud functions' server time and the Firebase save mode.</summary>
public class ServicesTests : GameTest
{
    [Fact]
    public void TheServerTimeIsTakenFromTheCloudFunctionsServer()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port, time = "2031-03-04T10:00:00";
        int delay = 0;
        free.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add(url + "/");
        server.Start();
        Task.Run(() =>
        {
            while (true)
            {
                var context = server.GetContext();
                Thread.Sleep(delay);
                byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/getServerTime" ? time : "");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        Environment.SetEnvironmentVariable("GAME_CLOUD_URL", url);
        try
        {
            BootToHome();
            Assert.Empty(UnityEngine.Debug.s_Exceptions);
            Assert.Equal(new DateTime(2031, 3, 4, 10, 0, 0), GameTimestampManager.instance.GetServerTime());
            Assert.Equal(new DateTime(2031, 3, 4), DateTime.Parse(SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData().lastDayLogin).Date);

            time = "2031-03-06T10:00:00";   // the player comes back two days later, on a slow network
            delay = 1000;
            BootToHome();
            Assert.Equal(new DateTime(2031, 3, 6), DateTime.Parse(SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData().lastDayLogin).Date);
        }
        finally { Environment.SetEnvironmentVariable("GAME_CLOUD_URL", null); }
    }

    [Fact]
    public void AFirebasePlayerBootsAndComesBackToTheSameData()
    {
        BootToHome(DataSaveType.FIREBASE);
        string user = SingletonMono<FireBaseAuthentication>.instance.userID;
        SingletonMono<DataAPIManager>.instance.UpdateAmountPlayerItemData("K_2", -77, null);
        EngineLoop.Run(0.5f);
        int gold = SingletonMono<DataAPIManager>.instance.GetPlayerItemData()["K_2"].amount;
        Assert.Equal(ConfigManager.configDefault.goldDefault - 77, gold);

        BootToHome(DataSaveType.FIREBASE);

        Assert.Equal(user, SingletonMono<FireBaseAuthentication>.instance.userID);
        Assert.Equal(gold, SingletonMono<DataAPIManager>.instance.GetPlayerItemData()["K_2"].amount);
        Assert.Equal(gold.ToString("N0"), SystemUIControl.instance.topBarControl.txtCurrentGold.text);
        Assert.False(DialogManager.instance.GetCurrentDialog(DialogIndex.DailyLoginDialog, out _));
    }

    [Fact]
    public void AnotherDevicesLoginShowsTheNoticeWhoseOkQuits()
    {
        BootToHome(DataSaveType.FIREBASE);
        string user = SingletonMono<FireBaseAuthentication>.instance.userID;

        FirebaseDatabase.DefaultInstance.GetReference("userData").Child(user).Child(DataPath.PLAYER_INFO_DATA_DEVICE)
            .SetRawJsonValueAsync("\"another-device-0123456789\"");
        EngineLoop.Run(0.5f);

        Assert.True(DialogManager.instance.GetCurrentDialog(DialogIndex.NotifyAccountLoginDialog, out var dialog));
        dialog.transform.Find("BtnOk").GetComponent<UnityEngine.UI.Button>().Press();
        Assert.True(Application.isQuitting);
    }
}

/*
 * Drives startup from the end of the first frame. Game services and config are initialized first.
 * The config's version is then checked against the build constant: a mismatch shows a
 * forced-update dialog and stops the boot, otherwise ads start and the authentication matching the
 * save type begins. InitDataCompleted marks data ready, loads the Buffer scene and then switches
 * to the home view. CheckDailyLogin and CheckDailyLoginShop read daily login data from
 * DataAPIManager, advance streak counters against GameTimestampManager's current time, save the
 * result and show reward dialogs, sharing the dailyLoginData field and the isReceiveReward flag.
 */
using System;
using System.Collections;
using Firebase.Analytics;
using UnityEngine;
public class BootLoaderManager : SingletonMono<BootLoaderManager>
{
    private PlayerDailyLoginData dailyLoginData;
    /// <summary>
    /// Set true when a check finds the player already logged in on the same calendar day, and false
    /// when a new day's reward is being granted.
    /// </summary>
    public bool isReceiveReward;
    private Action callbackSetup;
    /// <summary>
    /// Build version. InitializeData compares it with exact float equality against the version in
    /// the default-new-user config.
    /// </summary>
    public const float versionGame = 0.1f;
    /// <summary>
    /// Set only by InitDataCompleted.
    /// </summary>
    public bool isInitDataCompleted = false;
    private void Start()
    {
        StartCoroutine(Start_IE());
    }

    /// <summary>
    /// Waits until the end of the first frame, so objects already in the scene have run Start
    /// before services initialize. InitializeData is handed to ConfigManager as its completion
    /// callback.
    /// </summary>
    IEnumerator Start_IE()
    {
        yield return new WaitForEndOfFrame();
        ManualSingletonMono<GameServiceManager>.instance.Init();
        SingletonMono<ConfigManager>.instance.Init(InitializeData);
    }

    private void InitializeData()
    {
        // Any mismatch blocks the boot: the version label is filled and the force-update dialog is
        // shown, and neither ads nor authentication start.
        if (ConfigManager.configDefaultNewUser.versionGame != versionGame)
        {
            ManualSingletonMono<BootLoadingUI>.instance.SetVersion();
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.ForceUpdateDialog);
            return;
        }
        ManualSingletonMono<AdsManager>.instance.OnStart();

        // Authentication is picked by the save backend; any other DataSaveType value starts none.
        switch (SingletonMono<DataAPIManager>.instance.dataSaveType)
        {
            case DataSaveType.LOCAL:
                SingletonMono<LocalAuthentication>.instance.Init();
                break;
            case DataSaveType.FIREBASE:
                SingletonMono<GameServiceAuthentication>.instance.Init();
                break;
        }
    }

    public void InitDataCompleted()
    {
        // The flag is set before the scene load begins, so code polling isInitDataCompleted sees
        // it while Buffer loads; the home view is switched only in the load's callback.
        isInitDataCompleted = true;

        SingletonMono<LoadSceneManager>.instance.LoadScence("Buffer", () =>
        {
            SingletonMono<ViewManager>.instance.SwitchView(ViewIndex.HomeView, () =>
            {

            });
        });

    }

    public void CheckDailyLogin()
    {
        //============================Check Daily Login Reward============================
        dailyLoginData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
        // Returns at once when the streak is marked done; that flag is set further down when no
        // config record exists for the current day number.
        if (dailyLoginData.isDoneDailyLogin)
        {
            return;
        }
        DateTime lastDayLogin = DateTime.Parse(dailyLoginData.lastDayLogin);
        // Measures from the last second of the last login day, not from the login time itself.
        // Example: last login on the 10th at 08:00. At 10:00 on the 11th this gives about 0.42
        // days (consecutive). At 10:00 on the 12th it gives about 1.42 (a day missed). Any time
        // still on the 10th gives a negative value (already logged in).
        TimeSpan days = SingletonMono<GameTimestampManager>.instance.GetCurrentTime() - new DateTime(lastDayLogin.Year, lastDayLogin.Month, lastDayLogin.Day, 23, 59, 59);
        if (days.TotalDays >= 1)
        {
            // A missed day restarts the streak at day 1, and no analytics event is logged on this
            // path.
            dailyLoginData.numberDayLogin = 1;
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(dailyLoginData,
                isOk =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });
        }
        else if (days.TotalDays > 0)
        {
            isReceiveReward = false;
            // Consecutive day: advance the streak and wrap to 1 after the last configured record,
            // e.g. with 7 records day 8 becomes day 1. The analytics event fires only if the save
            // reports success.
            dailyLoginData.numberDayLogin++;
            if (dailyLoginData.numberDayLogin > ConfigManager.configDailyLogin.records.Count)
            {
                dailyLoginData.numberDayLogin = 1;
            }

            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(dailyLoginData,
                isOk =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    if (isOk)
                    {
                        FirebaseAnalytics.LogEvent("DAILY_LOGIN_NEW_REWEARD" , "day" , dailyLoginData.numberDayLogin);
                    }
                });
        }
        else
        {
            // Same calendar day: the reward was already taken and nothing is saved.
            isReceiveReward = true;
            return;
        }

        // Stamps the current time as a string; later checks parse it back with DateTime.Parse.
        dailyLoginData.lastDayLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString();
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(dailyLoginData,
                isOk =>
                {
                    SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                });

        // A record for the new day number shows the reward dialog. Without one, the streak is
        // marked done, which makes later calls return at the top. Each save shows the loading
        // image until its callback hides it.
        ConfigDailyLoginRecord configDailyRecord = ConfigManager.configDailyLogin.GetRecord(dailyLoginData.numberDayLogin);
        if (configDailyRecord != null)
        {
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.DailyLoginDialog, new DailyLoginDialogParam
            {
                configDailyLogin = configDailyRecord
            });
        }
        else
        {
            if (dailyLoginData.numberDayLogin > 0)
            {
                dailyLoginData.isDoneDailyLogin = true;
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
                SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(dailyLoginData,
                    isOk =>
                    {
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    });
            }
        }
        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
        SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(dailyLoginData,
                        isOk =>
                        {
                            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                        });

    }

    public void CheckDailyLoginShop()
    {
        // Keeps a separate streak per purchased daily pack. Packs already done are skipped, and
        // elapsed days are measured as in CheckDailyLogin.
        dailyLoginData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();

        int numDays = 0;
        for (int i = 0; i < dailyLoginData.listShopPackDaily.Count; i++)
        {
            if (dailyLoginData.listShopPackDaily[i].isDoneDailyLogin)
            {
                continue;
            }

            DateTime lastDayLogin = DateTime.Parse(dailyLoginData.listShopPackDaily[i].lastDayLogin);
            TimeSpan days = SingletonMono<GameTimestampManager>.instance.GetCurrentTime() - new DateTime(lastDayLogin.Year, lastDayLogin.Month, lastDayLogin.Day, 23, 59, 59);

            int numBefor = dailyLoginData.listShopPackDaily[i].numberDayLogin;
            if (days.TotalDays > 0)
            {
                isReceiveReward = false;
                dailyLoginData.listShopPackDaily[i].numberDayLogin++;
                // Days are added, not reset: one for any positive gap plus the ceiling of the
                // remainder. Example: 2.3 days gives 1 + ceil(1.3) = 3, and 0.5 days gives 1.
                if (days.TotalDays > 1)
                {
                    dailyLoginData.listShopPackDaily[i].numberDayLogin += Mathf.CeilToInt((float)days.TotalDays - 1);
                }

                //Check num config vs day đã mua

                ConfigPurchaseRecord configPack = ConfigManager.configPurchase.GetRecord(dailyLoginData.listShopPackDaily[i].idPack);
                // Caps the count at the pack's configured day_num and marks the pack done.
                if (dailyLoginData.listShopPackDaily[i].numberDayLogin >= configPack.day_num)
                {
                    dailyLoginData.listShopPackDaily[i].numberDayLogin = configPack.day_num;
                    dailyLoginData.listShopPackDaily[i].isDoneDailyLogin = true;
                }
            }
            else
            {
                // A pack checked on the same day returns from the whole method, so later packs are
                // not processed and no dialog is shown.
                isReceiveReward = true;
                return;
            }
            // Holds only the gain of the pack processed last; that value is passed to the dialog.
            numDays = dailyLoginData.listShopPackDaily[i].numberDayLogin - numBefor;
            dailyLoginData.listShopPackDaily[i].lastDayLogin = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString();
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(dailyLoginData,
                    isOk =>
                    {
                        SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
                    });
        }

        // Reloads the saved data before showing the dialog and pruning finished packs.
        dailyLoginData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
        if (dailyLoginData.listShopPackDaily.Count > 0)
        {
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.RewardItemDailyDialog, new RewardItemDailyDialogParam
            {
                numDays = numDays,
            });
            PlayerDailyLoginData playerData = new PlayerDailyLoginData();
            for (int i = 0; i < dailyLoginData.listShopPackDaily.Count; i++)
            {
                if (dailyLoginData.listShopPackDaily[i].isDoneDailyLogin)
                {
                    playerData = SingletonMono<DataAPIManager>.instance.GetPlayerDailyLoginData();
                    // Each finished pack is removed from freshly fetched data and saved. The
                    // post-decrement makes the next pass re-read index i, where the following
                    // entry lands after a removal.
                    playerData.listShopPackDaily.RemoveAt(i--);
                    SingletonMono<DataAPIManager>.instance.UpdatePlayerDailyLoginData(playerData, null);
                }
            }
        }
    }
}

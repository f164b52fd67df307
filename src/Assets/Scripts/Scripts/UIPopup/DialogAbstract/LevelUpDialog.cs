/*
 * Shows the level-up popup for the player's current level, taken from DataAPIManager. It plays a
 * sound and hides the continue button for two seconds. It sets the level text and rank sprite, and
 * shows an icon for each weapon whose unlock level equals the current level. It then grants every
 * reward in that level's config record through CollectReward, with a loading indicator per reward,
 * and logs an analytics event. Gun icons and reward views are pooled: each Setup hides them all,
 * grows the pool only when more are needed, and reactivates the first N.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpDialog : BaseDialog
{
    public Text txtLevel;
    public Text txtContent;
    /// <summary>
    /// Indexed by level minus one, so level 1 uses element 0; the list needs at least one sprite
    /// per reachable level.
    /// </summary>
    public List<Sprite> listImageRank;
    public Image imgRank;
    
    public GameObject itemReward;
    public RectTransform containerItemReward;
    /// <summary>
    /// Pool of reward views kept across Setup calls; entries are only added, never removed.
    /// </summary>
    private List<PrefabReward> listPrefabReward = new List<PrefabReward>();
    private List<RewardData> listRewardData = new List<RewardData>();

    public Image imgPrefabGunUnlocked;
    public RectTransform rectImgGunUnlockedContainer;
    [SerializeField]
    private List<Image> listImgGunUnlocked = new List<Image>();

    [SerializeField]
    private GameObject goBtnContinue;

    public override void Setup(DialogParam param)
    {
        SingletonMono<SoundManager>.instance.LevelUpSFX();
        // Stopping before starting restarts the two-second timer when the dialog is set up again,
        // rather than leaving an older coroutine to re-show the button early; string-based stop
        // only matches coroutines started by string, as on the next line.
        StopCoroutine("DelayOnBtnContinue");
        StartCoroutine("DelayOnBtnContinue");
        txtLevel.text = "LEVEL " + SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel;
        txtContent.text = "UNLOCKED GUN: \n";
        imgRank.sprite = listImageRank[SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel - 1];
        // Hidden until the loop below finds at least one unlocked gun, so the heading only appears
        // when there is something under it.
        txtContent.gameObject.SetActive(false);

        //Reset
        foreach (var img in listImgGunUnlocked) {
            img.gameObject.SetActive(false);
        }

        //Setup gun unlock
        List<ConfigWeaponRecord> listGunUnlock = new List<ConfigWeaponRecord>();
        // Only exact equality counts, so a weapon unlocked at an earlier level is not listed
        // again.
        foreach (var weapon in ConfigManager.configWeapon.records) {
            if (weapon.userLevelUnlock == SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel) {
                listGunUnlock.Add(weapon);
            }
        }

        // Grows the pool by the shortfall: with 1 pooled image and 3 unlocked guns, amount is 2
        // and two images are instantiated.
        if (listImgGunUnlocked.Count < listGunUnlock.Count) {
            int amount = listGunUnlock.Count - listImgGunUnlocked.Count;
            for (int i = 0; i < amount; i++) {
                Image img = Instantiate(imgPrefabGunUnlocked, rectImgGunUnlockedContainer);
                listImgGunUnlocked.Add(img);
            }
        }

        for (int i = 0; i < listGunUnlock.Count; i++)
        {
            listImgGunUnlocked[i].gameObject.SetActive(true);
            if (!txtContent.gameObject.activeSelf)
            {
                txtContent.gameObject.SetActive(true);
            }
            // The icon sprite is looked up in dicSpriteUI using the weapon's prefabName as the
            // key.
            listImgGunUnlocked[i].sprite = SingletonMono<SystemUIControl>.instance.dicSpriteUI[listGunUnlock[i].prefabName];
        }

        //Rewards
        ConfigUserLevelRecord configUserLevelRecord = ConfigManager.configUserLevel.GetRecord(SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel);
        List<RewardConfigData> listRewardData = configUserLevelRecord.GetListRewardData();

        // Hide every pooled view first so entries left over from a level with more rewards do not
        // stay visible.
        listPrefabReward.ForEach((PrefabReward ls) => { ls.gameObject.SetActive(false); });

        if (listPrefabReward.Count < listRewardData.Count)
        {
            int amount = listRewardData.Count - listPrefabReward.Count;
            for (int i = 0; i < amount; i++)
            {
                GameObject go = Instantiate(itemReward, containerItemReward, false);
                PrefabReward prefab = go.GetComponent<PrefabReward>();
                listPrefabReward.Add(prefab);
            }
        }

        for (int i = 0; i < listRewardData.Count; i++)
        {
            listPrefabReward[i].gameObject.SetActive(true);
            // The same rewardAmount is passed for both amount arguments.
            RewardData rw = SingletonMono<RewardController>.instance.GetRewardData(listRewardData[i].rewardObjectType, listRewardData[i].rewardObjectID, listRewardData[i].rewardAmount, listRewardData[i].rewardAmount);
            this.listRewardData.Add(rw);
            listPrefabReward[i].Setup(rw.spriteReward, rw.amountReward);

            // The indicator is turned on once per reward and turned off in each reward's callback.
            SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(true);
            SingletonMono<DataAPIManager>.instance.CollectReward(rw, (isOk) =>
            {
                SingletonMono<SystemUIControl>.instance.ToggleLoadingImage(false);
            });
        }

        // The level is read again here, after all rewards were requested.
        Firebase.Analytics.FirebaseAnalytics.LogEvent("USER_LEVEL", "level", SingletonMono<DataAPIManager>.instance.GetPlayerInfo().currentUserLevel);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the button stays hidden for as long as Time.timeScale is
    /// 0.
    /// </summary>
    IEnumerator DelayOnBtnContinue()
    {
        goBtnContinue.SetActive(false);
        yield return new WaitForSeconds(2f);
        goBtnContinue.SetActive(true);
    }

    public void OnClickContinue()
    {
        SingletonMono<DialogManager>.instance.HideDialog(DialogIndex.LevelUpDialog);
    }

    /// <summary>
    /// The Android back key acts like Continue, with the button sound played first.
    /// </summary>
    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
        SingletonMono<SoundManager>.instance.ButtonSFX();
        OnClickContinue();
    }
}

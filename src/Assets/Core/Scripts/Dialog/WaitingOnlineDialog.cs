/*
 * Pre-match waiting screen that reveals a bar and the current mission's description lines, then
 * closes every dialog and hands control back through a callback. Setup resets the visuals and
 * loads the mission record for the current match, and OnCountDown then runs the timed CountDown
 * coroutine.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaitingOnlineDialog : BaseDialog
{
    public GameObject countObject;
    public List<Text> listTextDescription;
    public Text txtEnemyInfo;
    private List<string> listStringEmpty = new List<string>();

    ConfigMissionRecord configmission;


    public override void Setup(DialogParam param)
    {
        // The bar starts at zero width and hidden, and the description texts are cleared so a
        // reused dialog starts blank.
        countObject.transform.localScale = new Vector3(0f, 1, 1);
        countObject.SetActive(false);
        txtEnemyInfo.gameObject.SetActive(false);
        listTextDescription.ForEach(x => x.text = string.Empty);
        listStringEmpty.ForEach(x => x = string.Empty);
        configmission = ConfigManager.configMission.GetRecord(SingletonMono<GameManager>.instance.currentMatchData.currentIdMission);
    }

    public void OnCountDown(System.Action callback = null)
    {
        // Starting by name lets StopCoroutine("CountDown") cancel an earlier run, so repeated
        // calls restart the timeline instead of overlapping.
        StopCoroutine("CountDown");
        StartCoroutine("CountDown", callback);
    }

    IEnumerator CountDown(System.Action callback = null)
    {
        yield return new WaitForSeconds(1f);
        countObject.SetActive(true);
        float scaleX = 0f;

        // A 1s pause, then the bar grows to full width over 0.5s, then each description types in
        // over 1.7s; the second line is typed only when the mission has two or more descriptions.
        DOTween.To(() => scaleX, x => scaleX = x, 1, 0.5f).OnUpdate(
            () =>
            {
                countObject.transform.localScale = new Vector3(scaleX, 1, 1);
            }).OnComplete(
            () =>
            {
                txtEnemyInfo.gameObject.SetActive(true);

                SingletonMono<SoundManager>.instance.TickDescriptionSFX();
                string str1 = string.Empty;
                string str2 = string.Empty;
                DOTween.To(() => str1, x => str1 = x, I2.Loc.ScriptLocalization.Get(configmission.GetListDescription()[0]), 1.7f).OnUpdate(
                    () =>
                    {
                        listTextDescription[0].text = str1;
                    });
                if (configmission.GetListDescription().Count > 1)
                {
                    DOTween.To(() => str2, x => str2 = x, I2.Loc.ScriptLocalization.Get(configmission.GetListDescription()[1]), 1.7f).OnUpdate(
                    () =>
                    {
                        listTextDescription[1].text = str2;
                    });
                }
            });
        // This wait starts when the bar tween is launched, not when it ends, so hiding comes 4.5s
        // after the call, after the 0.5s and 1.7s of tweens are done.
        yield return new WaitForSeconds(3.5f);
        SingletonMono<DialogManager>.instance.HideAllDialog();
        if (callback != null) callback();

    }

}

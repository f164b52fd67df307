/*
 * Dot button for one campaign: Setup stores the record and the owning view, and a press moves that
 * view to the record's id through SetCampaign.
 */
using UnityEngine;

public class CampaignInfoController : MonoBehaviour
{
    private ConfigMapMissionRecord configMapMissionRecord;
    private OfflineView offlineView;

    public void Setup(ConfigMapMissionRecord configMapMissionRecord, OfflineView offlineView) {
        this.offlineView = offlineView;
        this.configMapMissionRecord = configMapMissionRecord;
    }

    public void OnSelectCampaign() {
        offlineView.SetCampaign(configMapMissionRecord.id);
    }
}

/*
 * Side-mission node under a NodeMission. Setup marks it complete when its id is recorded in the
 * parent campaign's mission data, and unlocked when it is not. When the campaign has no data
 * entry, neither state is set and the objects keep their previous visibility. A press blocks
 * clicks on the parent and asks the campaign control to select the parent with this vice id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NodeMissionVice : MonoBehaviour
{
    private int idMissionVice;
    private NodeMission nodeMissionParent;
    public GameObject goUnlock, goComplete;
    public List<Image> listNodeViceImage;

    public void Setup(int idMission, NodeMission nodeMissionParent) {
        idMissionVice = idMission;
        this.nodeMissionParent = nodeMissionParent;

        if (SingletonMono<DataAPIManager>.instance.GetDicCampaignData().ContainsKey(DataKeyUtilites.ToKey(nodeMissionParent.prefabCampaignControl.configMapMission.id))) {
            if (SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(nodeMissionParent.prefabCampaignControl.configMapMission.id)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(idMission))) {
                    StatusNodeComplete();
            }
            else {
                    StatusNodeUnLock();
            }
        }
    }

    public void OnPlayMissionVice() {
        nodeMissionParent.goBlockClick.SetActive(true);
        // Passing the vice id tells the campaign control which side mission was chosen; the main
        // node passes 0.
        nodeMissionParent.prefabCampaignControl.OnSelectNodeMission(nodeMissionParent,idMissionVice);
    }

    private void StatusNodeUnLock() {
        goComplete.SetActive(false);
        goUnlock.SetActive(true);
    }

    public void StatusNodeComplete() {
        goComplete.SetActive(true);
        goUnlock.SetActive(false);
    }
}

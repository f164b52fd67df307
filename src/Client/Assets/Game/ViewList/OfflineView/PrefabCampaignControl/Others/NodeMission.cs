/*
 * Handles one mission node on a campaign map. PrefabCampaignControl calls Setup with the node
 * before it; Setup loads this node's config record by idMission and its sprite from Resources
 * under "Node_Image/". It then builds pooled side-mission (vice) nodes from the map config and
 * picks a state. A node is complete if its mission is recorded in the campaign's data. Otherwise
 * it is unlocked when it comes first or its predecessor is complete, and locked in all other
 * cases, including a campaign with no data. Pressing the node or a vice node shows goBlockClick
 * and asks the campaign control to select it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NodeMission : MonoBehaviour
{
    /// <summary>
    /// Read through isComplete in Setup, so the previous node must already have run its own Setup
    /// for that flag to be current.
    /// </summary>
    private NodeMission nodeMissionPrevious;

    public Vector2 nodeAnchoredPos;
    public GameObject goUnlock, goComplete, goLock;
    public GameObject nodeOneLine, nodeTwoLine;
    public GameObject btnSelectMission;
    /// <summary>
    /// Setup does not assign this, so it must already hold the node's mission id before Setup runs.
    /// </summary>
    public int idMission;
    public Image imgOutline,imgMission;
    public List<Image> listNodeImage;
    public GameObject goBlockClick;
    [SerializeField]
    private GameObject goNodeMissionVice;
    [SerializeField] 
    private RectTransform rectContainerNodeMissionVice;
    [SerializeField]
    private RectTransform rectContainerGroupNode;


    /// <summary>
    /// Pool of vice nodes, kept between Setup calls and grown only when needed.
    /// </summary>
    public List<NodeMissionVice> listGoNodeMissionVice = new List<NodeMissionVice>();
    public List<int> listMissionVice = new List<int>();


    public PrefabCampaignControl prefabCampaignControl;
    /// <summary>
    /// Set only by the state methods. The next node reads it to decide whether to unlock.
    /// </summary>
    public bool isComplete;

    public ConfigMissionRecord configMissionRecord = new ConfigMissionRecord();
    private Dictionary<string,float> dicIconConfig = new Dictionary<string, float>();

    void Awake() {
        dicIconConfig.Add("Assault", 45.5f);
        dicIconConfig.Add("BossLaser", 13.5f);
        dicIconConfig.Add("BossSpiderMachine", 42f);
        dicIconConfig.Add("BossMachine", 4.5f);
        dicIconConfig.Add("Drone", 34.5f);
        dicIconConfig.Add("Helicopter", 16.5f);
        dicIconConfig.Add("Machine", 19.5f);
        dicIconConfig.Add("Shotgun", 2.2f);
        dicIconConfig.Add("Sniper", 24.5f);
        dicIconConfig.Add("Truck", 32.5f);
    }

    public void Setup(PrefabCampaignControl prefabCampaignControl,NodeMission nodeMissionPrevious) {
        goBlockClick.SetActive(false);
        this.prefabCampaignControl = prefabCampaignControl;
        isComplete = false;
        this.nodeMissionPrevious = nodeMissionPrevious;

        configMissionRecord = ConfigManager.configMission.records.Find(x => x.id == idMission);

        // A missing asset gives null, which leaves the image without a sprite.
        imgMission.sprite = Resources.Load("Node_Image/" + configMissionRecord.image_name, typeof(Sprite)) as Sprite;

        rectContainerNodeMissionVice.gameObject.SetActive(false);
        listMissionVice = prefabCampaignControl.configMapMission.GetListMissionVicesByID(idMission);
        // The pool grows and the connecting lines are drawn only when this mission has vice
        // missions.
        if (listMissionVice.Count > 0) {
            if (listGoNodeMissionVice.Count < listMissionVice.Count) {
                int newItemCount = listMissionVice.Count - listGoNodeMissionVice.Count;
                for (int n = 0; n < newItemCount; n++) {
                    GameObject go = Instantiate(goNodeMissionVice, rectContainerNodeMissionVice, false);
                    NodeMissionVice nodeMissionVice = go.GetComponent<NodeMissionVice>();
                    listGoNodeMissionVice.Add(nodeMissionVice);
                }
            }
            // Turns on the single or double line object when the pool holds one or two vice nodes.
            OnCheckNodeLine();
        }
        // Every pooled vice node is hidden, then the first listMissionVice.Count are shown and set
        // up.
        listGoNodeMissionVice.ForEach(x=> { x.gameObject.SetActive(false); });
        for (int i = 0; i < listMissionVice.Count; i++) {
            listGoNodeMissionVice[i].gameObject.SetActive(true);
            listGoNodeMissionVice[i].Setup(listMissionVice[i], this);
        }

        if (SingletonMono<DataAPIManager>.instance.GetDicCampaignData().ContainsKey(DataKeyUtilites.ToKey(prefabCampaignControl.configMapMission.id))) {
            if (SingletonMono<DataAPIManager>.instance.GetDicCampaignData()[DataKeyUtilites.ToKey(prefabCampaignControl.configMapMission.id)].dicMissionData.ContainsKey(DataKeyUtilites.ToKey(idMission))) {
                StatusNodeComplete();
            }
            else {
                // A null predecessor marks the first node, which is always unlocked once the
                // campaign has data.
                if (nodeMissionPrevious == null) {
                    StatusNodeUnLock();
                }
                else {
                    if (nodeMissionPrevious.isComplete) {
                        StatusNodeUnLock();
                    }
                    else {
                        StatusNodeLock();
                    }
                }
            }
        }
        else {
            StatusNodeLock();
        }
    }

    public void OnSelectNodeMission() {
        goBlockClick.SetActive(true);
        // The 0 here marks the main mission rather than a vice mission.
        prefabCampaignControl.OnSelectNodeMission(this,0);
    }

    public void OnCheckNodeLine() {
        if (listGoNodeMissionVice.Count == 1) {
            nodeOneLine.gameObject.SetActive(true);
        }

        if (listGoNodeMissionVice.Count == 2) {
            nodeTwoLine.gameObject.SetActive(true);
        }
    }

    public void PauseDotween() {
    }

    public void ResumeDotween() {
    }

    private void StatusNodeUnLock() {
        goComplete.SetActive(false);
        goUnlock.SetActive(true);
        btnSelectMission.SetActive(true);
        goLock.SetActive(false);
        if (listMissionVice.Count > 0) {
            rectContainerGroupNode.gameObject.SetActive(true);
            rectContainerNodeMissionVice.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Also resets isComplete, so the node after a locked node locks as well.
    /// </summary>
    public void StatusNodeLock() {
        goComplete.SetActive(false);
        goUnlock.SetActive(false);
        btnSelectMission.SetActive(false);
        goLock.SetActive(true);
        isComplete = false;
        rectContainerGroupNode.gameObject.SetActive(false);
    }

    public void StatusNodeComplete() {
        goComplete.SetActive(true);
        goUnlock.SetActive(false);
        btnSelectMission.SetActive(true);
        goLock.SetActive(false);
        isComplete = true;
        if (listMissionVice.Count > 0) {
            rectContainerGroupNode.gameObject.SetActive(true);

            rectContainerNodeMissionVice.gameObject.SetActive(true);

        }
    }
}

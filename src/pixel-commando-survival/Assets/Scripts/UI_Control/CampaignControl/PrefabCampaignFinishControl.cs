/*
 * Subclass adding nothing, so it behaves exactly like PrefabCampaignControl.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabCampaignFinishControl : PrefabCampaignControl
{
}

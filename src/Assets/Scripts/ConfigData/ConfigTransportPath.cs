/*
 * Groups ConfigTransportPathRecord rows by scene path for one battle: GetListScenePathID returns
 * one inner list per requested scene path id, in the same order, each holding the rows matching
 * that id and battleID_ (empty if none). The outer list is a single field cleared and refilled on
 * every call, so a caller that keeps the returned reference sees it replaced by the next call's
 * result.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigTransportPath : BNDataTable<ConfigTransportPathRecord>
{
	private List<List<ConfigTransportPathRecord>> listRecord = new List<List<ConfigTransportPathRecord>>();

	public List<List<ConfigTransportPathRecord>> GetListScenePathID(List<int> listScenePathID, int battleID_)
	{
		this.listRecord.Clear();
		for (int i = 0; i < listScenePathID.Count; i++)
		{
			List<ConfigTransportPathRecord> list = records.FindAll((ConfigTransportPathRecord config) => config.scene_path_id == listScenePathID[i] && config.battle_id == battleID_);
			this.listRecord.Add(list);
		}
		return this.listRecord;
	}
}

/*
 * Table of ConfigWaveRecord rows; GetListWaveConfig returns all rows matching both a wave id and a
 * battle id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigWave : BNDataTable<ConfigWaveRecord>
{
	public List<ConfigWaveRecord> GetListWaveConfig(int _waveID, int _battleID)
	{
		return this.records.FindAll((ConfigWaveRecord config) => config.wave_id == _waveID && config.battle_id == _battleID);
	}
}

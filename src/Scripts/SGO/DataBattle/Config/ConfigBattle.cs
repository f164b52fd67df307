/*
 * Table of battle rows, each linking an id to a scene name.
 */
using System;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigBattleRecord{
    public int id;
    public string scene_name;
}

public class ConfigBattle : BNDataTable<ConfigBattleRecord> {

}

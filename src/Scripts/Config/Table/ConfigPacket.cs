/*
 * Holds purchasable packet rows with a purchase id, a one-time-buy flag, a pay id, and combo image
 * names separated by ';'.
 */
using System;


[Serializable]
public class ConfigPacketRecord
{
    public int id;
    public string packet_name;
    public string description;
    public int purchase_id;
    public string combo_image;
    public bool one_time_buy;
    public string pay_dolla_id;

    /// <summary>
    /// Returns the raw ';' pieces, empty ones included, with no trimming.
    /// </summary>
    public string[] GetListComboImage()
    {
        return combo_image.Split(';');
    }
}

public class ConfigPacket : BNDataTable<ConfigPacketRecord>
{

}

/// <summary>Keys of the campaign timers: the claim-all timer is the one read as campaign 1's.</summary>
public static class CampaignType
{
    public const int CampaignInfoDialog = 1;
}

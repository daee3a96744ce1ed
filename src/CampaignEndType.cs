/// <summary>
/// Four ways a campaign ends, valued 0 to 3 in order.
/// </summary>
public enum CampaignEndType
{
    Success,
    ProperRetreat,
    EarlyRetreat,
    Failure
}

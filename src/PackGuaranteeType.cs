/// <summary>
/// Two pack guarantee kinds, a card (zero) or a boost (one).
/// </summary>
public enum PackGuaranteeType
{
    PGT_CARD = 0,
    PGT_BOOST,
}

namespace card
{
    /// <summary>
    /// Card id ranges; cards are numbered 1 to RT_TTL_MAX_ID.
    /// </summary>
    public enum IDRange
    {
        RT_TTL_MAX_ID = Constants.CARD_COUNT,
    }
}

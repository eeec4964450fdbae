/// <summary>
/// Categories of the counted entries kept in the save inventory (see SavedDataTUType).
/// </summary>
public enum SavedDataTUCategory
{
    CURRENCY,
    BEST_SCORE_DEFAULT,
    NO_AD,
    PLAYER_LEVEL,
}

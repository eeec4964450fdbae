/// Describes result of leveling-up process.
public class LevelUp
{
    /// Previous level.
    public int prevLevel;
    /// New level.
    public int newLevel;

    /// Obtained rewards.
    public SavedDataTU rewards;
    /// Whether rewards were doubled or not.
    public bool doubled;
}

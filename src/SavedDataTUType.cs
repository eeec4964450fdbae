/*
 * Inventory item key made of a category and a string id, with shared keys for categories that need
 * no id.
 */
using System;
using TORVEVIK.UnityToolkit.Inventory;

[Serializable]
public class SavedDataTUType : TUTypeStrId<SavedDataTUCategory>
{
    public SavedDataTUType(SavedDataTUCategory category, string id = "") : base(category, id)
    {
    }

    /// <summary>
    /// These keys keep the default id, so each identifies its category alone.
    /// </summary>
    public static SavedDataTUType CURRENCY = new SavedDataTUType(SavedDataTUCategory.CURRENCY);
    public static SavedDataTUType BEST_SCORE_DEFAULT = new SavedDataTUType(SavedDataTUCategory.BEST_SCORE_DEFAULT);
    public static SavedDataTUType NO_AD = new SavedDataTUType(SavedDataTUCategory.NO_AD);
    /// <summary>
    /// Uses the PLAYER_LEVEL category despite its field name.
    /// </summary>
    public static SavedDataTUType LEVEL_IDX = new SavedDataTUType(SavedDataTUCategory.PLAYER_LEVEL);
}

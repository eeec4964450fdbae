/*
 * A count of one inventory item type; the first constructor builds that type from a category and
 * an id.
 */
using System;
using TORVEVIK.UnityToolkit.Inventory;

[Serializable]
public class SavedDataTU : TransactionUnit<SavedDataTUType>
{
    public SavedDataTU(SavedDataTUCategory cat, string id, int count) : base(new SavedDataTUType(cat, id), count)
    {
            
    }

    public SavedDataTU(SavedDataTUType type, int count) : base(type, count)
    {
            
    }
}

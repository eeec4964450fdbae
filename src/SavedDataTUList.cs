/*
 * Concrete serializable list of SavedDataTU, closing the generic TransactionUnitList.
 */
using System;
using TORVEVIK.UnityToolkit.Inventory;

[Serializable]
public class SavedDataTUList : TransactionUnitList<SavedDataTU>
{
        
}

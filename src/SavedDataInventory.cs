/*
 * Closes the generic Inventory over SavedDataTUType as a concrete serializable type.
 */
using System;
using TORVEVIK.UnityToolkit.Inventory;

[Serializable]
public class SavedDataInventory : Inventory<SavedDataTUType>
{
}

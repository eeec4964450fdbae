/*
 * Binds the toolkit's save controller to SavedData and adds no initial values.
 */
using UnityEngine;

public class SavedDataController : TORVEVIK.UnityToolkit.SavedDataController<SavedData>
{
    protected override void FillInitialData(SavedData initialData)
    {
    }
}

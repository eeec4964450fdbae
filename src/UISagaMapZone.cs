/*
 * A map zone that records its definition and first level index, and places buttons at its authored
 * slot positions.
 */
using TORVEVIK.UnityToolkit.Pooling;
using UnityEngine;

public class UISagaMapZone : MonoBehaviour
{
    [SerializeField] RectTransform[] buttonsPositions = null;

    public SagaMapZoneDef Def { get; private set; }
    public int StartLevelIdx { get; private set; }

    public void Setup(SagaMapZoneDef zoneDef, int startLevelIdx)
    {
        Def = zoneDef;
        StartLevelIdx = startLevelIdx;
    }

    public UISagaMapButton CreateButton(AppController app, UISagaMapButton prefab, int indexInZone, bool transition, Transform parent)
    {
        if(buttonsPositions.Length <= indexInZone)
        {
            Debug.LogErrorFormat("Missing button position for index {0} in map zone {1}", indexInZone, name);
            return null;
        }

        // The button is created under the zone so the slot's local position applies in zone space,
        // then reparented while keeping its world position. With StartLevelIdx 20, slot 3 becomes
        // level index 23.
        UISagaMapButton button = Instantiate(prefab, transform);
        button.transform.localPosition = buttonsPositions[indexInZone].localPosition;
        button.transform.SetParent(parent, true);

        button.Setup(app, StartLevelIdx + indexInZone, transition);

        return button;
    }
}

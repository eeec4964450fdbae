/*
 * Colors a section marker by comparing its index with the current one: equal means in progress,
 * lower means done, higher means not done yet. With current 2, slots 0 and 1 show as done.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISectionSlot : MonoBehaviour
{
    [SerializeField] Image image;
    [SerializeField] Color notDoneColor;
    [SerializeField] Color doingColor;
    [SerializeField] Color doneColor;


    public void Refresh(int thisIndex, int currentSectionIdx)
    {
        if (thisIndex == currentSectionIdx)
        {
            image.color = doingColor;
        }
        else if (thisIndex < currentSectionIdx)
        {
            image.color = doneColor;
        }
        else
        {
            image.color = notDoneColor;
        }
    }
}

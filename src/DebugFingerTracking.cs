/*
 * Shows a marker at the mouse or first touch while the button is held and hides it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugFingerTracking : MonoBehaviour
{
    [SerializeField]
    private RectTransform rect;
    
	void Start () 
	{
    }

	void Update () 
	{
        if(Input.GetMouseButton(0)) {

            rect.gameObject.SetActive(true);

            // Divides by the screen size to get a 0 to 1 fraction. On a 1080x1920 screen, a press
            // at (540, 960) gives anchors (0.5, 0.5).
            var x = Input.mousePosition.x/Screen.width;
            var y = Input.mousePosition.y/Screen.height;

            rect.anchorMin = new Vector2(x,y);
            // Setting both anchors to the same point pins the rect's anchor at the pointer.
            rect.anchorMax = rect.anchorMin;
        }
        else {
            rect.gameObject.SetActive(false);
        }
	}
}

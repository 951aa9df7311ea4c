/*
 * Scales the event system's drag threshold up with screen density, once at startup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragTresholdUtil : MonoBehaviour
{
    private void Start()
    {
        int currentDragThreshold = EventSystem.current.pixelDragThreshold;
        // For example, a threshold of 10 at 320 dpi becomes 20, and Max keeps 10 below 160 dpi.
        EventSystem.current.pixelDragThreshold = Mathf.Max(
            currentDragThreshold,
            (int)(currentDragThreshold * Screen.dpi / 160f));
    }
}

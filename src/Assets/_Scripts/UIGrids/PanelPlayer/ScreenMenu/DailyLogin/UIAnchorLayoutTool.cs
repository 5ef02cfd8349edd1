using UnityEngine;

// The layout of the daily login screen's content, set in its prefab; the screen hands it to each of its peaks.
public class UIAnchorLayoutTool : MonoBehaviour
{
}

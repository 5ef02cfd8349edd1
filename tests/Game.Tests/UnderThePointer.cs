using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A player's tap on the UI, as the engine would deliver it (there is no rendering and no touch screen).
public static class UnderThePointer
{
    // What the UI raycaster reports for a tap: the objects under the pointer, top-most first, those that take
    // raycasts (active, raycastTarget) only.
    public class Tapper : BaseRaycaster
    {
        public GameObject[] Stack = new GameObject[0];

        public override Camera eventCamera { get { return null; } }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (GameObject go in Stack)
            {
                Graphic graphic = go.GetComponent<Graphic>();
                if (!go.activeInHierarchy || graphic == null || !graphic.raycastTarget) continue;
                // Index follows list order, so the first entry in Stack ranks as the top-most hit.
                resultAppendList.Add(new RaycastResult { gameObject = go, module = this, index = resultAppendList.Count });
            }
        }
    }

    // A tap on a button that nothing covers: the engine clicks it (an inactive or disabled button takes no click).
    public static void Tap(Transform button)
    {
        // Execute reaches only this object, not its parents, and needs no raycast, so anything
        // covering the button is ignored.
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    // What the input module does with a tap: the top-most hit is pressed, released and clicked; it is returned.
    public static GameObject Tap(Tapper pointer, params GameObject[] underThePointer)
    {
        pointer.Stack = underThePointer;
        var data = new PointerEventData(EventSystem.current);
        var hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, hits);
        // If nothing under the pointer takes raycasts, hits is empty and indexing it throws.
        data.pointerCurrentRaycast = hits[0];
        data.pointerPressRaycast = hits[0];
        GameObject top = hits[0].gameObject;
        // ExecuteHierarchy walks up from the hit to the first parent with a handler, as a real tap
        // on a child graphic would.
        ExecuteEvents.ExecuteHierarchy(top, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.ExecuteHierarchy(top, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(top, data, ExecuteEvents.pointerClickHandler);
        return top;
    }
}

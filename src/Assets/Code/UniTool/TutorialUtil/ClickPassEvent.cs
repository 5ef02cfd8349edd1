/*
 * Lets pointer events that land on this overlay reach the UI beneath it. Each handler raycasts at
 * the pointer and replays the same event on the objects underneath, skipping the overlay's own
 * hit. Pointer down clears the remembered covered button, and PassEvent records any button it
 * meets. Pointer up and exit then replay on that button using the press position saved at down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ClickPassEvent : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler 
{
	private Vector2 m_pressPosition;
	private Button m_coveredButton;

	public void OnPointerClick(PointerEventData eventData)
	{
		PassEvent(eventData, ExecuteEvents.pointerClickHandler);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		m_pressPosition = eventData.pressPosition;
		// Cleared so a button found during an earlier press is not used for this one.
		m_coveredButton = null;
		PassEvent(eventData, ExecuteEvents.pointerDownHandler);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{		
		PassEvent(eventData, ExecuteEvents.pointerEnterHandler);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		PassEvent(eventData, ExecuteEvents.pointerUpHandler);
		if(m_coveredButton != null)
		{
			// Restores the press position captured at pointer down before handing the event to the
			// button.
			eventData.pressPosition = m_pressPosition;
			this.m_coveredButton.OnPointerUp(eventData);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Debug.Log(">>> OnPointerExit");
		if(m_coveredButton != null)
		{
			Debug.Log(">>> FInd Button : " + m_coveredButton.name);
			eventData.pressPosition = m_pressPosition;
			this.m_coveredButton.OnPointerExit(eventData);
		}
	}

	public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function) where T : IEventSystemHandler
	{
		var results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(data, results);

		GameObject current = data.pointerCurrentRaycast.gameObject;
		
		for (int i = 0; i < results.Count; i++)
		{
			// The raycast hit that received this event is skipped.
			if(current != results[i].gameObject)
			{
				// Results past index 4 are ignored, and the skipped hit counts toward that limit.
				if(i > 4){break;}
				// A MapZone hit ends the pass, so neither it nor any later hit receives the event.
				if(results[i].gameObject.tag == "MapZone")
				{
					return;
				}
				
				Button b = results[i].gameObject.GetComponent<Button>();
				if(b != null)
				{
					// When several buttons are hit, the last one in raycast order is kept.
					m_coveredButton = b;
				}
				TutorialObject t = results[i].gameObject.GetComponent<TutorialObject>();
				// Level selection images pass the event to their grandparent, and the
				// BuyHelicopter tutorial object passes it to its parent, instead of handling it
				// themselves.
				if (results[i].gameObject.name == "Image_SelectLevel") {
					Transform tr = results[i].gameObject.transform.parent.parent;
					ExecuteEvents.Execute(tr.gameObject, data, function);
				}
				else if(t && t.m_TutorialIndexs[0] == "BuyHelicopter")
				{
					Transform tr = results[i].gameObject.transform.parent;
					ExecuteEvents.Execute(tr.gameObject, data, function);
				}
				else
					ExecuteEvents.Execute(results[i].gameObject, data, function);
			}
		}
	}

	private bool IsPointerOverUIObject () 
	{
		if (EventSystem.current != null) {

			PointerEventData eventData = new PointerEventData(EventSystem.current);
			eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, results);
			
			// True when any raycaster hits something at the mouse position; false when there is no
			// EventSystem.
			return results.Count > 0;
		}
		return false;
	}
}

/*
 * Single-instance controller that pans and scales a ScrollRect map so that a chosen world point
 * lands at the centre of a mask rect. CenterOnItem converts world points into the scroll rect's
 * local space, turns the offset into a change of normalizedPosition and animates it along
 * AnimationCurves, and ScaleMap animates the scale in the same way. While an animation runs the
 * ScrollRect is disabled, and each coroutine re-enables it at the end unless the user turned
 * scrolling off. Global menu events switch the viewport image's raycast target on and off. The
 * static IsMoving and IsAvailable flags report drag and animation state to other code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectMover : MonoBehaviour,IBeginDragHandler,IEndDragHandler
{
	public static ScrollRectMover Instance { get; private set; }
	/// <summary>
	/// True while the user drags or a move or scale coroutine handle is still stored; false when
	/// there is no instance.
	/// </summary>
	public static bool IsMoving { get { return Instance ? Instance.m_IsDragging || Instance.m_currentScrollerMove != null || Instance.m_currentScrollerScale != null : false; } }
	/// <summary>
	/// Available means scrolling is not switched off by the user and nothing is moving.
	/// </summary>
	public static bool IsAvailable { get { return Instance ? Instance.m_IsUserDisable == false && IsMoving == false : false; } }
	
	Vector2 m_MousePosLastFrame;
	[SerializeField] AnimationCurve m_MovementTransitionSpeed;
	[SerializeField] private RectTransform m_MaskTransform;
    [SerializeField] private ScrollRect m_ScrollRect;
	public RectTransform m_ScrollTransform;
	private RectTransform m_Content;
    private Image m_ViewPortImage;
	[SerializeField] private List<GameObject> m_AttachObjects;

	private IEnumerator m_currentScrollerMove;
	private IEnumerator m_currentScrollerScale;
	private bool m_IsDragging;
	private bool m_IsUserDisable;

	/// <summary>
	/// A second instance destroys its whole GameObject and skips the rest of setup, keeping
	/// Instance on the first one.
	/// </summary>
	private void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		m_ScrollTransform = m_ScrollRect.transform as RectTransform;
		Util.WarnIfObjectNull(()=>m_ScrollTransform);
		
        m_Content = m_ScrollRect.content;
        Util.WarnIfObjectNull(() => m_Content);

        m_ViewPortImage = m_ScrollRect.viewport.GetComponent<Image>();
        Util.WarnIfObjectNull(() => m_ViewPortImage);

		// The viewport ignores raycasts until the main-menu-ready event turns them on.
		SetInteractableState(false);
		m_IsDragging = false;
	}

    private void Start()
    {
		GlobalEvents.OnMainMenuReady += HandleEventReadyToMoveMap;
        GlobalEvents.OnSubMenuShown += OnSubMenuShown;
        GlobalEvents.OnSubMenuCleard += OnSubMenuCleard;
    }

    void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
		}

		GlobalEvents.OnMainMenuReady -= HandleEventReadyToMoveMap;
        GlobalEvents.OnSubMenuShown -= OnSubMenuShown;
        GlobalEvents.OnSubMenuCleard -= OnSubMenuCleard;
    }

    /// <summary>
    /// The flag is remembered so that finished animations, which re-enable the ScrollRect, leave it
    /// off when the user disabled it.
    /// </summary>
    public void SetScrollEnable(bool value)
    {
        m_IsUserDisable = !value;
        m_ScrollRect.enabled = value;
    }

	void SetInteractableState(bool active)
	{
		m_ViewPortImage.raycastTarget = active;
	}

    void HandleEventReadyToMoveMap()
	{
        SetInteractableState(true);
	}

    private void OnSubMenuShown(UIGroupSubMenu subMenu)
    {
        // Raycasts are on only when the shown submenu is null.
        SetInteractableState(subMenu == null);
    }

    private void OnSubMenuCleard()
    {
        SetInteractableState(true);
    }

    public void SetAttachObjectsActive(bool active)
	{
        if(m_AttachObjects != null)
        {
            foreach(var attachedObject in m_AttachObjects)
            {
                if(attachedObject != null)
                {
                    attachedObject.SetActive(active);
                }
            }
        }
    }

	public void MoveMap(Vector3 worldPosition, float duration)
	{
		CenterOnItem(worldPosition, duration, m_MovementTransitionSpeed, m_MovementTransitionSpeed);
	}

	/// <summary>
	/// Any running scale animation is stopped first, so only one writes the scale at a time.
	/// </summary>
	public void ScaleMap(Vector3 targetScale, float duration)
	{
		if(m_currentScrollerScale != null)
		{
			StopCoroutine(m_currentScrollerScale);
		}

		m_currentScrollerScale = CR_ScaleToNewScale(targetScale, duration, m_MovementTransitionSpeed);
		// Coroutines cannot start on an inactive object, so the target scale is applied at once
		// and the handle cleared.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(m_currentScrollerScale);
		}
		else
		{
			m_currentScrollerScale = null;
			m_ScrollRect.transform.localScale = targetScale;
			m_ScrollRect.enabled = m_IsUserDisable == false;
		}
	}

	public void CenterOnItem ( Vector3 worldPosition, float duration, AnimationCurve movementTransitionModifierX, AnimationCurve movementTransitionModifierY ) 
	{
		Vector3 moveFromLocation = GetWorldPointInWidget( m_ScrollTransform, worldPosition );
		// Centre of the mask rect, expressed in the same local space as the target point.
		Vector3 lookAtLocation = GetWorldPointInWidget( m_ScrollTransform, GetWidgetWorldPoint( m_MaskTransform ) );
		Vector3 vectorBetween = lookAtLocation - moveFromLocation;
		vectorBetween.z = 0;
		if( m_ScrollRect.horizontal == false ) 
		{
			vectorBetween.x = 0;
		}
		if( m_ScrollRect.vertical == false ) 
		{
			vectorBetween.y = 0;
		}
		// Converts the local offset into normalized units of the scrollable range; for example
		// content 2000 wide, view 1000 wide and an offset of 250 gives 0.25, so the position moves
		// from 0.5 to 0.25.
		Vector2 normalizedMove = new Vector2( vectorBetween.x / ( m_Content.rect.size.x - m_ScrollTransform.rect.size.x ), vectorBetween.y / ( m_Content.rect.size.y - m_ScrollTransform.rect.size.y ) );
		Vector2 newNormalizedPosition = m_ScrollRect.normalizedPosition - normalizedMove;

		// Elastic and Clamped scrolling keep the target inside 0..1 so the animation does not aim
		// past the content edge.
		if ( m_ScrollRect.movementType != ScrollRect.MovementType.Unrestricted ) 
		{
			newNormalizedPosition.x = Mathf.Clamp01( newNormalizedPosition.x );
			newNormalizedPosition.y = Mathf.Clamp01( newNormalizedPosition.y );
		}

		if( m_currentScrollerMove != null ) 
		{
			StopCoroutine( m_currentScrollerMove );
		}

		m_currentScrollerMove = CR_TransitionToNewPosition( newNormalizedPosition, duration, movementTransitionModifierX, movementTransitionModifierY );
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine( m_currentScrollerMove );
		}
		else
		{
			m_currentScrollerMove = null;
			m_ScrollRect.normalizedPosition = newNormalizedPosition;
			m_ScrollRect.enabled = m_IsUserDisable == false;
		}
	}
	 
	IEnumerator CR_TransitionToNewPosition ( Vector2 newNormalizedPosition, float duration, AnimationCurve movementTransitionModifierX, AnimationCurve movementTransitionModifierY ) 
	{
		m_ScrollRect.enabled = false;
		// A zero duration jumps straight to the target and avoids dividing by zero in the time
		// fraction.
		if( duration == 0 )
		{
			m_ScrollRect.normalizedPosition = newNormalizedPosition;
		}
		else
		{
			float fractionOfTime = 0;
			float timeStarted = Time.time;
			float desiredEndTime = Time.time + duration;
			Vector2 originalPos = m_ScrollRect.normalizedPosition;
			Vector2 moveVector = newNormalizedPosition - originalPos;
			while ( Time.time < desiredEndTime ) 
			{
				// The fraction of elapsed time feeds the curve, where a curve value of 0 gives the
				// start position and 1 the target.
				fractionOfTime = ( Time.time - timeStarted ) / duration;
				float smoothedPosX = originalPos.x + movementTransitionModifierX.Evaluate( fractionOfTime )  * moveVector.x;
				float smoothedPosY = originalPos.y + movementTransitionModifierY.Evaluate( fractionOfTime )  * moveVector.y;
				m_ScrollRect.normalizedPosition = new Vector2( smoothedPosX, smoothedPosY);
				yield return new WaitForEndOfFrame(); 
			}
		}
		m_currentScrollerMove = null;	
		m_ScrollRect.enabled = m_IsUserDisable == false;
	}

	/// <summary>
	/// Only the x component of the target is interpolated and applied to all three axes; for
	/// example going from 1 to 2 with a curve value of 0.5 sets a scale of 1.5 everywhere.
	/// </summary>
	IEnumerator CR_ScaleToNewScale( Vector3 newNormalizedScale, float duration, AnimationCurve movementTransitionModifier)
	{
		m_ScrollRect.enabled = false;
		if(duration == 0)
		{
			m_ScrollRect.transform.localScale = newNormalizedScale;
		}
		else
		{
			float fractionOfTime = 0;
			float timeStarted = Time.time;
			float desiredEndTime = Time.time + duration;
			Vector3 originalscale = m_ScrollRect.transform.localScale;
			float moveScaleX = newNormalizedScale.x - originalscale.x;
			while ( Time.time < desiredEndTime ) 
			{
				fractionOfTime = ( Time.time - timeStarted ) / duration;
				float smoothedPosX = originalscale.x;
				smoothedPosX = originalscale.x + movementTransitionModifier.Evaluate( fractionOfTime )  * moveScaleX;
				m_ScrollRect.transform.localScale = Vector3.one * smoothedPosX;
				yield return new WaitForEndOfFrame(); 
			}
		}
		// Snaps to the exact target after the loop, since the last frame of the loop may fall
		// short of it.
		m_ScrollRect.transform.localScale = newNormalizedScale;
		m_currentScrollerScale = null;
		m_ScrollRect.enabled = m_IsUserDisable == false;
	}

	/// <summary>
	/// Shifts from the pivot to the rect's centre; for example pivot (0,0) and size 200x100 gives
	/// an offset of (100,50), then converts from parent space to world space.
	/// </summary>
	Vector3 GetWidgetWorldPoint( RectTransform target ) 
	{
		Vector3 pivotDerivedOffset = new Vector3( ( 0.5f - target.pivot.x ) * target.rect.size.x, ( 0.5f - target.pivot.y ) * target.rect.size.y, 0 );
		Vector3 localPosition = target.localPosition + pivotDerivedOffset;
		return target.parent.TransformPoint( localPosition );
	}

	Vector3 GetWorldPointInWidget( RectTransform target, Vector3 worldPoint ) 
	{
		return target.InverseTransformPoint( worldPoint );
	}

	/// <summary>
	/// Drag begin and end only set the flag read by IsMoving.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		m_IsDragging = true;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		m_IsDragging = false;
	}
}

using UnityEngine;

//This class needs to be attached to a UI element. We then tell it to follow a world space object
//The world object could be a game piece, a player location, or asteroid, and the UI element could be a score, or attached to a game piece
[RequireComponent (typeof (RectTransform))]
public class UIFollowWorldObject : MonoBehaviour 
{
	private RectTransform m_MyRectTransform;
	private RectTransform m_RectTransOfMainCanvas;

	//The Offset is set by serializing a distance, and offsetting our final position based on this variable
	//One example would be to have a UI element follow a plane, in which case you might want to offset that element by a bit so it looksgood, and that element doesn't cover up the plane
	public Vector3 m_Offset = Vector3.zero;
	//So we don't have to mess with this UI element every frame, we can set the world object we want to follow here
	public GameObject m_WorldObjToFollow;
	bool m_fixX = false;
	bool m_fixY = false;

	Camera m_currentCamera;
	bool m_StopUpdate;

	void Awake () 
	{
		// Without a UIRoot, setup is skipped. LateUpdate calls Awake again to retry until the
		// canvas is found.
		if( UIRoot.Instance == null )
		{
			return;
		}

		m_MyRectTransform = GetComponent <RectTransform>();
		GameObject mainCanvas = UIRoot.Instance.gameObject;
		Util.WarnIfObjectNull ( ( ) => mainCanvas );
        m_RectTransOfMainCanvas = mainCanvas.GetComponent<RectTransform>();
		Util.WarnIfObjectNull( ( ) => m_RectTransOfMainCanvas );
		m_StopUpdate = false;
	}

	public void UpdateOnce( ) 
	{
		m_StopUpdate = false;
		LateUpdate( );
		// Applies one position update and then freezes, whatever the earlier stop state was.
		m_StopUpdate = true;
	}
	
	public void FixAxis( bool fixX, bool fixY ) 
	{
		m_fixX = fixX;
		m_fixY = fixY;
		if( m_fixX && m_fixY ) 
		{
			// With both axes fixed there is nothing to move. Clearing the fixes later does not
			// resume updates.
			m_StopUpdate = true;
		}
	}

	//Use late update instead of update so the world objects are in their final positions
	void LateUpdate () 
	{
		if( m_StopUpdate ||  m_WorldObjToFollow == null || Camera.main == null ) 
		{
			return;
		}

		// The camera is cached on first use, so later changes to Camera.main are not picked up.
		if( m_currentCamera == null ) 
		{
			m_currentCamera = Camera.main;
			if( m_currentCamera ==  null ) 
			{
				return;
			}
		}
		
		if( m_RectTransOfMainCanvas == null )
		{
			Awake( );
			if( m_RectTransOfMainCanvas == null )
			{
				return;
			}
		}

		var screenPoint = m_currentCamera.WorldToViewportPoint( m_WorldObjToFollow.transform.position + m_Offset );
		// Starts from the current position so that a fixed axis keeps its value.
		var newPos = m_MyRectTransform.anchoredPosition;
		
		if( m_fixX == false ) 
		{
			// Viewport x of 0..1 maps to canvas units centred on zero. For example, on a 1920-wide
			// canvas, 0.75 gives 480.
			newPos.x = screenPoint.x * m_RectTransOfMainCanvas.sizeDelta.x - m_RectTransOfMainCanvas.sizeDelta.x * 0.5f;
		}
		if( m_fixY == false ) 
		{
			newPos.y = screenPoint.y * m_RectTransOfMainCanvas.sizeDelta.y - m_RectTransOfMainCanvas.sizeDelta.y * 0.5f;
		}

		m_MyRectTransform.anchoredPosition = newPos;
	}
}

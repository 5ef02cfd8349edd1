/*
 * Wraps a UI object's RectTransform with helpers that reparent it, reset its local position, scale
 * and rotation, and set its offsets from the anchors. The RectTransform is cached in Awake, so the
 * helpers need Awake to have run first.
 */
using UnityEngine;
public class UITransform : MonoBehaviour
{
	RectTransform m_transform;
	float top;
	float	bottom;
	float left;
	float right;

	Vector2 m_horizontalRange;
	Vector2 m_verticalRange;

	float m_height;
	float m_width  ;

	public float Width
	{
		get{
			float tmp = m_width;
			// A stored width of zero falls back to the current screen width.
			if(tmp == 0)tmp = Screen.width;
			return tmp;
		}
		set {
			m_width = value;
			if(m_width == 0)
			{
				m_horizontalRange = Vector2.zero;
			}
			else
			{
				// Half the gap between the screen width and the set width, as (min, max): a screen
				// of 1080 and a width of 800 give (140, -140).
				m_horizontalRange = new Vector2((Screen.width - value) *0.5f,  (value - Screen.width)*0.5f);
			}
		}
	}

	void Awake() {
		m_transform = gameObject.GetComponent<RectTransform>() as RectTransform;
	}
	public void SetSize(float top, float bottom, float left , float right )
	{
		if(m_transform != null)
		{
			// offsetMin takes left and top, and offsetMax takes right and bottom.
			m_transform.offsetMin = new Vector2(left, top);
			m_transform.offsetMax = new Vector2(right, bottom);
		}
	}

	public void SetParent(Transform p, bool autoAlign = false)
	{
		transform.SetParent(p);
		SetPos();
		SetScale();
		SetRotation();
		// With autoAlign the offsets come from the stored top, bottom, left and right fields.
		if(autoAlign)SetSize(top, bottom, left,  right );
	}
	
	public void SetPos(float x = 0, float y = 0)
	{
		m_transform.localPosition = new Vector3(x, y, 0);
	}

	public void SetScale(float scale = 1)
	{
		m_transform.localScale = Vector3.one * scale;
	}

	public void SetRotation(float angle = 0)
	{
		// eulerAngles sets the world rotation, so the result ignores any rotation the parent
		// passes down.
		m_transform.eulerAngles = new Vector3(0, 0, angle);
	}
}

using UnityEngine;
using DG.Tweening;

// A piece of UI that is shown and hidden as a whole: SetActiveState switches its GameObject, the fade and scale
// variants tween its CanvasGroup alpha or its scale first. m_GroupActive tells whether it is (being) shown.
// Subclasses declare their own OnDestroy and Update, so this class declares neither.
[RequireComponent(typeof(CanvasGroup))]
public class UIGroup : MonoBehaviour
{
	const float k_DefaultFadeDuration = 0.3f;
	const float k_ScaleDuration = 0.3f;

	public bool m_GroupActive;

	CanvasGroup m_CanvasGroup;
	Tween m_Tween;
	bool m_TweenIsScale;
	Vector3 m_ShownScale;

	protected virtual void Awake()
	{
		m_GroupActive = gameObject.activeSelf;
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	public virtual void SetActiveState(bool switchOn)
	{
		StopTween();
		m_GroupActive = switchOn;
		gameObject.SetActive(switchOn);
	}

	public void SetActiveStateWithFade(bool switchOn, float duration = k_DefaultFadeDuration)
	{
		StopTween();
		CanvasGroup canvasGroup = CanvasGroup;
		m_TweenIsScale = false;
		m_GroupActive = switchOn;
		if (switchOn)
		{
			if (!gameObject.activeSelf)
			{
				canvasGroup.alpha = 0f;
				gameObject.SetActive(true);
			}
			m_Tween = canvasGroup.DOFade(1f, duration).SetUpdate(true);
		}
		else if (gameObject.activeSelf)
		{
			m_Tween = canvasGroup.DOFade(0f, duration).SetUpdate(true).OnComplete(() =>
			{
				m_Tween = null;
				gameObject.SetActive(false);
				canvasGroup.alpha = 1f;
			});
		}
	}

	public void SetActiveStateWithDefaultFade(bool switchOn)
	{
		SetActiveStateWithFade(switchOn, k_DefaultFadeDuration);
	}

	public void SetActiveStateWithScale(bool switchOn)
	{
		StopTween();
		m_GroupActive = switchOn;
		m_ShownScale = transform.localScale;
		if (switchOn)
		{
			CanvasGroup.alpha = 1f;
			transform.localScale = Vector3.zero;
			gameObject.SetActive(true);
			m_Tween = transform.DOScale(m_ShownScale, k_ScaleDuration).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
			{
				m_Tween = null;
			});
			m_TweenIsScale = true;
		}
		else if (gameObject.activeSelf)
		{
			m_Tween = transform.DOScale(Vector3.zero, k_ScaleDuration).SetEase(Ease.InSine).SetUpdate(true).OnComplete(() =>
			{
				m_Tween = null;
				gameObject.SetActive(false);
				transform.localScale = m_ShownScale;
			});
			m_TweenIsScale = true;
		}
	}

	protected CanvasGroup CanvasGroup
	{
		get
		{
			if (m_CanvasGroup == null)
			{
				m_CanvasGroup = GetComponent<CanvasGroup>();
				if (m_CanvasGroup == null)
				{
					m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
			}
			return m_CanvasGroup;
		}
	}

	// Stops a running show/hide tween and gives the group back the alpha or scale it has when shown.
	void StopTween()
	{
		if (m_Tween == null)
		{
			return;
		}
		m_Tween.Kill();
		m_Tween = null;
		if (m_TweenIsScale)
		{
			transform.localScale = m_ShownScale;
		}
		else
		{
			CanvasGroup.alpha = 1f;
		}
		m_TweenIsScale = false;
	}
}

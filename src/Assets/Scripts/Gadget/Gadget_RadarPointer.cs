/*
 * Gives the player a single radar pointer aimed at the nearest free pickup. Each physics step it
 * picks the target, rotates the pointer toward it, and sets a Far, Middle or Near style by
 * distance; Middle and Near start a looping beep whose cycle is shorter when nearer. When the
 * target is off camera, its direction is mapped onto the UI canvas and pushed to the edge of an
 * inset rectangle to place the radar panel; otherwise the panel is closed. In Normal mode pickups
 * are read from PickupAssetManager once, in Endless mode through its update event. Dispose
 * unsubscribes from that event and clears state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gadget_RadarPointer : GadgetBase
{
	public enum FXStyle
	{
		None = 0,
		Far = 1,
		Middle = 2,
		Near = 3
	}

	private static Gadget_RadarPointer _instance;

	/// <summary>
	/// SetStyle only restarts sound when the style changes; StopAllFX resets this to None so the
	/// next style starts sound again.
	/// </summary>
	FXStyle m_style = FXStyle.None;

	/// <summary>
	/// Distances between pointer and target: below 20 the style is Near, below 45 it is Middle,
	/// otherwise Far.
	/// </summary>
	const float K_DISTENCE_MID = 45.0f;
	const float K_DISTENCE_NEAR = 20.0f;

	GameObject m_playerObject;

	GameObject m_target;
	[SerializeField] GameObject m_pointer;
	[SerializeField] ParticleSystem m_scannerPS;

	[SerializeField] Animator m_animator;

	List<Pickup> m_pickUps;

	UIGroup m_group;

	Quaternion m_lastPointRot;

	bool m_isPlayingSFX = false;
	float m_beepSFXIntervalFar = 99999f;
	/// <summary>
	/// Seconds per beep cycle, passed to OnPlayingRadarSFX.
	/// </summary>
	float m_beepSFXIntervalMiddle = 2.2f;
	float m_beepSFXIntervalNear = 0.8f;

	float m_ScreenX;
	float m_ScreenY;

	UIGadgetRadar m_radarPanel;

	/// <summary>
	/// Lets FixedUpdate call Show only on the step a target first appears, not on every step.
	/// </summary>
	bool m_available;
	public bool Available 
	{
		get { return m_available; }
		set { m_available = value; }
	}

	/// <summary>
	/// The beep currently sounding; it is stopped at the end of each beep, and by StopSFX and
	/// PlayRadarSFX.
	/// </summary>
	FMOD.Studio.EventInstance sfx;

	//--------------------------------

	public static Gadget_RadarPointer Setup(PlayerController pc)
	{
		// Creates and initializes the gadget only on the first call; later calls return the
		// existing instance.
		if (_instance == null)
		{
			_instance = UIRoot.CurrentSceneMenu.CreateInstance<Gadget_RadarPointer>();
			if (_instance != null)
			{
				_instance.Init(pc);
			}
		}

		return _instance;
	}

	public static void Clean()
	{
		if( _instance == null )
		{
			return;
		}
		Destroy(_instance.gameObject);

        _instance = null;
	}

	/// <summary>
	/// The setter re-parents the gadget and resets its local transform to the same offset Init
	/// uses.
	/// </summary>
	public Transform Parent
	{
		get
		{
			return transform;
		}
		set
		{
			transform.SetParent(value);
			transform.localScale = Vector3.one;
			transform.localPosition = new Vector3(0, 0, -3);
			transform.localRotation = Quaternion.identity;
		}
	}

	public override void Init(PlayerController pc)
	{
		base.Init(pc);

		_instance = this;

		m_playerObject = pc.gameObject;

		m_available = false;

		SetParent(pc);
		transform.localPosition = new Vector3(0, 0, -3);

		// In any other mode m_pickUps stays null, so UpdateTarget returns null and the radar stays
		// hidden.
		switch (LevelManager.instance.m_GameMode)
		{
			case GameMode.Normal:
				OnPickupUpdate(PickupAssetManager.Pickups);
				break;
			case GameMode.Endless:
                PickupAssetManager.OnPickupUpdate += OnPickupUpdate;
				break;
		}


		// Query the HUD.
		Hud hud = UIRoot.FindInChild<Hud>();
		if (hud != null)
		{
			m_radarPanel = hud.GetComponentInChildren<UIGadgetRadar>();
			if( m_radarPanel == null )
			{
				// If the HUD has no radar panel one is created under it, and either way the panel
				// starts inactive.
				m_radarPanel = UIRoot.CurrentSceneMenu.CreateInstance<UIGadgetRadar>(hud.transform);
			}

			m_radarPanel.SetActiveState(false);
		}
	}

	public void Show()
	{
		if (m_pointer != null)
		{
			m_pointer.gameObject.SetActive(true);
			m_lastPointRot = m_pointer.transform.rotation;
		}
		if (m_group != null)
		{
			m_group.SetActiveState(true);
		}

        m_player.m_GadgetInPlayer.ShowGadgetRadar(true);
	}

	public void Hide()
	{
		if (m_pointer != null)
		{
			m_pointer.gameObject.SetActive(false);
		}
		if (m_group != null)
		{
			m_group.SetActiveState(false);
		}

        m_player.m_GadgetInPlayer.ShowGadgetRadar(false);

		StopAllFX();
	}

	/// <summary>
	/// Returns 9999 when either object is missing, which is above UpdateTarget's starting minimum
	/// of 999, so such an entry is never picked.
	/// </summary>
	float GetDistance(GameObject a, GameObject b)
	{
	    if (a != null && b != null)
	    {
	        return Vector3.Distance(a.transform.position, b.transform.position);
	    }
	    return 9999;
	}

	/// <summary>
	/// Linear scan for the nearest pickup in the Free state; pickups 999 or more units away are
	/// never chosen, and null is returned when none qualify.
	/// </summary>
	GameObject UpdateTarget()
	{
		if (m_pickUps != null && m_pickUps.Count > 0 && m_playerObject != null)
		{
			float minDis = 999;
			GameObject minObj = null;
			foreach (Pickup item in m_pickUps)
			{
			    if (item != null && item.m_PickupState == Pickup.State.Free)
			    {
			        float d = GetDistance(m_playerObject, item.gameObject);
			        if (d < minDis)
			        {
			            minObj = item.gameObject;
			            minDis = d;
			        }
			    }
			}

		    return minObj;

		}
		return null;
	}

	/// <summary>
	/// Uses the first SkinnedMeshRenderer in the target's children; a target without one closes the
	/// panel and is treated as off screen.
	/// </summary>
	bool IsInCamera(GameObject ob)
	{
		SkinnedMeshRenderer r = ob.GetComponentInChildren<SkinnedMeshRenderer>();
        if (r != null)
        {
            return r.isVisible;
        } else
        {
            m_radarPanel.ClosePanel();
            return false;
        }        
    }

	/// <summary>
	/// Order: refresh the target, show on the step one appears, hide and stop sound on every step
	/// without one, then aim, pick a style and place the screen indicator.
	/// </summary>
	void FixedUpdate()
	{
		m_target = UpdateTarget();
		if (m_target != null && m_available == false)
		{
			m_available = true;

			Show();
		}

		if (m_playerObject == null || m_target == null)
		{
			m_available = false;
			Hide();
			return;
		}

        Vector3 dir = m_target.transform.position - m_pointer.transform.position;
        // Flattened to the 2D plane so the rotation only turns the pointer within it.
        dir.z = 0;

        Quaternion rot = transform.rotation;
		// SetLookRotation makes the pointer's forward axis face the target.
		rot.SetLookRotation(dir, Vector3.up);
		if (m_pointer != null)
		{
			m_pointer.transform.rotation = rot;
		}

		float dis = Vector3.Distance(m_target.transform.position, m_pointer.transform.position);
		if (dis < K_DISTENCE_NEAR)
		{
			SetStyle(FXStyle.Near);
		}
		    else if (dis < K_DISTENCE_MID)
		    {
			    SetStyle(FXStyle.Middle);
	        }
		    else
		    {
			    SetStyle(FXStyle.Far);
		    }

		    ScreenPickUp();
	}

	void ScreenPickUp()
	{
		if (m_target != null)
		{
			if (!IsInCamera(m_target))
			{
				// The pointer position plus this vector is the target's position with the
				// pointer's z, which is what gets projected to screen.
				Vector3 dir = m_target.transform.position - m_pointer.transform.position;
				dir.z = 0;

				 Vector3 vec1 = m_pointer.transform.position + dir;
				 Camera c = UIRoot.CurrentCamera;

				Vector2 vet = Vector2.zero;
				vec1 = c.WorldToScreenPoint(vec1);

				 Canvas canvas = GameObject.Find("UIRoot").GetComponent<Canvas>();
				// Converts the screen point into local coordinates of the canvas RectTransform.
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, vec1, c, out vet);

				 Vector2 vecOut = new Vector2(0, 0);
				 RectTransform rt = canvas.GetComponent<RectTransform>();
				 // Half the canvas size minus 50 on each side: the inset rectangle whose edge the
				 // indicator is pushed to.
				 m_ScreenX = rt.sizeDelta.x / 2f - 50;
				 m_ScreenY = rt.sizeDelta.y / 2f - 50;

                // In each quadrant the larger ratio to the half-extent decides which edge the
                // direction meets, and the other coordinate is scaled to match. Example:
                // half-extents 910 by 490 and vet=(1820,490) give 2 ≥ 1, so vecOut=(910,
                // 910/1820*490=245).
                if (vet.x> 0.0)
				{
					if (vet.y > 0.0)
					{
						if (vet.x / m_ScreenX >= vet.y / m_ScreenY)
						{
							vecOut.x = m_ScreenX;
							vecOut.y = m_ScreenX / vet.x * vet.y;
						}
						else
						{
							vecOut.y = m_ScreenY;
							vecOut.x = m_ScreenY / vet.y * vet.x;
						}
					}
					else
					{
						// With y at or below zero, dividing by -m_ScreenY keeps the ratio positive
						// so it can be compared with the x ratio.
						if (vet.x / m_ScreenX >= vet.y / -m_ScreenY)
						{
							vecOut.x = m_ScreenX;
							vecOut.y = m_ScreenX / vet.x * vet.y;
						}
						else
						{
							vecOut.y = -m_ScreenY;
							vecOut.x = -m_ScreenY / vet.y * vet.x;
						}
					}
				}
				else
				{
					if (vet.y > 0.0)
					{
						if (vet.x / -m_ScreenX >= vet.y / m_ScreenY)
						{
							vecOut.x = -m_ScreenX;
							vecOut.y = -m_ScreenX / vet.x * vet.y;
						}
						else
						{
							vecOut.y = m_ScreenY;
							vecOut.x = m_ScreenY / vet.y * vet.x;
						}
					}
					else
					{
						if (vet.x / -m_ScreenX >= vet.y / -m_ScreenY)
						{
							vecOut.x = -m_ScreenX;
							vecOut.y = -m_ScreenX / vet.x * vet.y;
						}
						else
						{
							vecOut.y = -m_ScreenY;
							vecOut.x = -m_ScreenY / vet.y * vet.x;
						}
					}
				}

                // Fallback lookup by hierarchy path when Init found no panel.
                if (m_radarPanel == null)
                    m_radarPanel = UIRoot.Instance.transform.Find("UICommon/UIGadgetRadar").GetComponent<UIGadgetRadar>();
                m_radarPanel.ShowPanel(vecOut);
            }
			else
			{
				// 目标在屏幕内，隐藏指针
				m_radarPanel.ClosePanel();
			}
		}
		else
		{
			m_radarPanel.ClosePanel();
		}

	}

	void SetStyle(FXStyle style)
	{
		if (m_style != style)
		{
			m_style = style;

			PlayFX(m_style);
		}
	}

	/// <summary>
	/// Resets the style, disables the scanner particles, ends the beep loop and stops any sound
	/// still playing.
	/// </summary>
	void StopAllFX()
	{
		m_isPlayingSFX = false;
		m_style = FXStyle.None;

		if (m_scannerPS != null)
		{
			m_scannerPS.gameObject.SetActive(false);
		}

		StopCoroutine("OnPlayingRadarSFX");
		StopSFX();
	}

	void StopSFX()
	{
		if (SoundManager.Instance.IsPlaying(sfx))
		{
			SoundManager.Instance.StopEvent(sfx, true);
		}
	}

	void PlayFX(FXStyle s)
	{
		// Stops any earlier beep loop first so that only one runs; Far and None leave the radar
		// silent.
		StopCoroutine("OnPlayingRadarSFX");

		switch (s)
		{
			case FXStyle.None:
				break;
			case FXStyle.Far:
				break;
			case FXStyle.Middle:
				PlayRadarSFX(m_beepSFXIntervalMiddle);
				break;
			case FXStyle.Near:
				PlayRadarSFX(m_beepSFXIntervalNear);
				break;
			default:
				break;
		}
	}

	void PlayRadarSFX(float interval)
	{
		if (SoundManager.Instance.IsPlaying(sfx))
		{
			SoundManager.Instance.StopEvent(sfx,true);
		}

		StartCoroutine("OnPlayingRadarSFX", interval);
	}

	/// <summary>
	/// Each cycle waits gapTime, plays a beep, sets its distance parameter, waits time and stops
	/// it. The beep is capped at 0.5 s: Middle 2.2 gives a gap of 1.7 and a distance of 8.8, Near
	/// 0.8 gives a gap of 0.3 and a distance of 3.2.
	/// </summary>
	IEnumerator OnPlayingRadarSFX(float interval)
	{
		float time = 0.5f;
		float gapTime = 0;

		if (interval > time)
			gapTime = interval - time;
		else if (interval < time)
			time = interval;

		// The loop ends when StopAllFX clears this flag or when the coroutine is stopped by name.
		m_isPlayingSFX = true;

		float distanceParam = interval * 4.0f;

		while (m_isPlayingSFX)
		{
			yield return new WaitForSeconds(gapTime);

			sfx = SoundManager.Instance.PlayEvent(SFXLib.FX.Gadgets_RadarBeep, this.transform);

			m_animator.Play(0);

			SoundManagerParameter paramRadarDistance = new SoundManagerParameter("distance", distanceParam);
			SoundManager.Instance.UpdateEventParameter(sfx, paramRadarDistance);

			yield return new WaitForSeconds(time);

			SoundManager.Instance.StopEvent(sfx, true);
		}
	}

	/// <summary>
	/// A null or empty list hides the radar; otherwise the same list object is kept, so later
	/// changes made to it are seen by UpdateTarget.
	/// </summary>
	void OnPickupUpdate(List<Pickup> list)
	{
		if (list == null || list.Count == 0)
		{
			Hide();
			return;
		}

		m_pickUps = list;
        Show();
    }

	public override void Dispose()
	{
		m_playerObject = null;
		m_target = null;

		m_pickUps = null;

		m_available = false;

		m_isPlayingSFX = false;

        // Removing a handler that was never added, as happens in Normal mode, has no effect on a
        // C# event.
        PickupAssetManager.OnPickupUpdate -= OnPickupUpdate;

        base.Dispose();
	}
}

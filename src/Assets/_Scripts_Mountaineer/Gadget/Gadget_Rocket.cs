/*
 * Flies the player back up to the grapple's last safe position as a single rocket gadget. Setup
 * creates one instance, and Init lowers the player's z by 3, disables its enabled colliders,
 * starts the effect and thrust, locks body rotation and subscribes to global events. Each physics
 * step, FixedUpdate pushes the body toward the target until it arrives, rises above it, stalls or
 * is knocked away. A grapple launch, avalanche, death or listed hazard action also ends the
 * flight, and StopFlying then restores z, colliders and rotation and destroys the gadget.
 */
#pragma warning disable 168
#pragma warning disable 219
using UnityEngine;
using System.Collections;

public class Gadget_Rocket : GadgetBase {
	
	/// <summary>
	/// Counter used only to give each rocket a distinct object name.
	/// </summary>
	static int m_id;
 	/// <summary>
 	/// Setup does nothing while this is set; Init sets it and Clean clears it.
 	/// </summary>
 	static Gadget_Rocket _instance = null;
	
	Rigidbody2D m_body2D ;
    /// <summary>
    /// A physics step that moves the player less than this counts toward the stuck timer.
    /// </summary>
    float m_minStuckDistance = 0.2f;
	/// <summary>
	/// Beyond this distance the wanted speed stops growing, so speed is min(distance, 30) * 1.6, at
	/// most 48.
	/// </summary>
	float m_DistFromTargetToStartSlowingDown = 30f;
	float m_timePassed ; 
	float m_timeLimit ;
	bool m_onRunning ;
	Vector2 m_lastSafePos ;
	Vector2 m_lastPlayerPos ;
	
	[SerializeField]
	ParticleSystem m_fx ;

	public GrappleFollower m_grappleFollower;
	
	public static void Setup(PlayerController pc )
	{
		if (_instance != null) return;
		
		_instance = UIRoot.CurrentSceneMenu.CreateInstance<Gadget_Rocket>();
		if (_instance != null)
		{
			_instance.Init(pc);
		}
	}

	public static void Clean()
	{
		if (_instance==null) return;
		
		Destroy(_instance.gameObject);
		_instance = null;
	}

	public static bool IsOnRunning
	{
		get{
			return _instance!= null && _instance.m_onRunning ;
		}
	}
	
	public static void ShowThrust()
	{
		if (_instance!=null && _instance.m_player!=null)
		{
			_instance.m_player.m_GadgetInPlayer.ShowGadgetRocket(true);
		}
	}
	
	/// <summary>
	/// Fixed local rotation that Update forces onto the gadget rigidbody every frame while rotation
	/// is locked.
	/// </summary>
	Vector3 m_flyingAngle = new Vector3(88f, -92f, -82f);
	
	public override void Init(PlayerController pc )
	{
		base.Init(pc);
		
		_instance = this;
		m_autoDestroy = true;
        m_timePassed = 0f ;
		m_timeLimit = 5f;
        
		m_body2D = pc.gameObject.GetComponent<Rigidbody2D>() ;
		
		// Stays zero when the player has no grapple, so the flight then heads for the origin.
		m_lastSafePos = Vector2.zero ;

		var tr = m_player.transform.position;
		m_posZ = tr.z;
		// StopFlying puts the stored z back.
		tr.z -= 3;
		m_player.transform.position = tr;
		m_colliderBackup = new System.Collections.Generic.List<Collider2D>();
		Collider2D[] cs = m_player.GetComponentsInChildren<Collider2D>();
		// Only enabled colliders are recorded, so StopFlying re-enables those and leaves already
		// disabled ones off.
		foreach (var c in cs)
		{
			if (!c.enabled) continue;
			m_colliderBackup.Add(c);
			if (c != null && c.gameObject != null )
			{
				c.enabled = false;
			}
		}

		if(m_fx){
			m_fx.Play ();
		}
		
		SetParent( pc );
		
		m_body2D.angularVelocity = 0.0f ;
		if( m_player .m_Grapple != null ){
			m_lastSafePos  = m_player.m_Grapple.m_LastSafeGrapplePosition ;  
		}
		// Starting point for the stuck check in FixedUpdate.
		m_lastPlayerPos = PlayerPos2D; 
          
 		this.name = "Rockte_" + m_id;
		m_id++;

		AddListener();
		 

		m_onRunning = true;

		LockRotation(true);
		 
		m_player.m_GadgetInPlayer.OpenThrust(null);

		m_player.m_Grapple.RetractGrappleLineBackToPlayer();
	}
	
	System.Collections.Generic.List<Collider2D> m_colliderBackup = null;
	
	bool m_locked;
	float m_originBodyRoteSpeed ;
	float m_posZ;
    
    public override void AddListener()
    {
        base.AddListener();
		GlobalEvents.OnActionEvent += OnActionEvent;
		GlobalEvents.OnAvalencheStart += CancelFlying;
		GlobalEvents.OnPlayerKilled += OnPlayerDead;
    }

	public override void RemoveListener()
	{
		base.RemoveListener();
		GlobalEvents.OnActionEvent -= OnActionEvent;
		GlobalEvents.OnAvalencheStart -= CancelFlying;
		GlobalEvents.OnPlayerKilled -= OnPlayerDead;
	}
	
	/// <summary>
	/// Launching the grapple mid-flight ends the rocket.
	/// </summary>
	protected override void OnGrappleLaunchedOut ()
	{
		if (_instance != null)
		{
			_instance.CancelFlying();
		}
	}

	void OnPlayerDead( CauseOfDeath cause)
	{
		if (_instance!=null)
		{
			_instance.CancelFlying();
		}
	}
	
	private void OnActionEvent(ActionType action, float value)
	{
		switch (action)
		{
			case ActionType.KickedByGoat:
			case ActionType.CaughtByMountaincat:
			case ActionType.TouchWaterfall:
				if (_instance!=null)
				{
					_instance.CancelFlying();
				}
				break;
		}
		
	}
	
	void Update()
	{
		if (m_locked)
		{
			m_player.m_GadgetInPlayer.m_rigibody.transform.localEulerAngles = m_flyingAngle;
		}
	}
	
	void FixedUpdate()
	{
		if( m_onRunning ){	
			if (m_player== null) return;
			if (m_body2D==null) return;
			var cur = this.PlayerPos2D ;
			var   dis  = Vector2.Distance( cur , m_lastSafePos  );
			 
			var dir = ( m_lastSafePos - cur).normalized ;
			
			// At 50 units the distance clamps to 30, giving speed 48; at 10 units speed is 16, so
			// the rocket slows as it nears the target.
			float f = dis;
			if (dis>m_DistFromTargetToStartSlowingDown)
			{
				f = m_DistFromTargetToStartSlowingDown;
			}
			float speed =  f*1.6f ; 
			
			Vector2 vel = dir * speed;
			
			// Force is mass times the gap between wanted and current velocity, so the body is
			// steered toward the wanted velocity instead of gaining speed without limit.
			Vector2 forceV = vel - m_body2D.velocity;
			
			Vector2 force = m_body2D.mass * forceV ;
			
 			m_body2D.AddForce( force , ForceMode2D.Force );

			if (dis<0.1f)
			{
				StopFlying();
				return;
			}
			
			//player above target point
			if (cur.y>m_lastSafePos.y)
			{
				StopFlying();
				return;
			}
			
			// Any larger move resets the timer, so the flight ends only after more than 5 seconds
			// of steady stalling.
			if( Vector2.Distance( cur , m_lastPlayerPos )  <  m_minStuckDistance )
			{
				m_timePassed += Time.fixedDeltaTime ;
			}
			else
			{
				m_timePassed = 0f ;
			}
			
			if( m_timePassed > m_timeLimit )
			{
				StopFlying();
				m_timePassed = 0f ;
				return;
			}
			
			m_lastPlayerPos = cur ;
			
			if (m_player!=null && m_player.m_Behaviour ==BehaviourState.FlyingFromImpact)
			{
				StopFlying();
			}
		}
	}
	
	void LockRotation(bool flag)
	{
		if (m_player.m_GadgetInPlayer.m_rigibody==null) return;
		
		// The follower and its original off-grapple rotation speed are fetched once, so unlocking
		// restores the value seen before the first lock.
		if(m_grappleFollower == null)
		{
			m_grappleFollower = m_player.m_GadgetInPlayer.GetComponentInChildren<GrappleFollower>();
			if(m_grappleFollower != null)
			{
				m_originBodyRoteSpeed = m_grappleFollower.BodyRotationOffGrapple;
			}
		}
		
		if (flag)
		{
			m_locked = true;
			
			m_player.m_GadgetInPlayer.m_rigibody.freezeRotation = true;
			if(m_grappleFollower != null)
			{
				m_grappleFollower.BodyRotationOffGrapple = 0.0f;
			}
		}
		else
		{
			m_locked = false;
			
			m_player.m_GadgetInPlayer.m_rigibody.freezeRotation = false;
			if(m_grappleFollower != null)
			{
				m_grappleFollower.BodyRotationOffGrapple = m_originBodyRoteSpeed;
			}
		}
	}
	
	public void StopFlying()
	{
		m_onRunning = false;
		
		// Rotation is unlocked only when closing the thrust finishes, through its callback.
		m_player.m_GadgetInPlayer.CloseThrust(()=>{
			LockRotation(false);
		});
		
		var tr = m_player.transform.position;
		tr.z = m_posZ;
		m_player.transform.position = tr;
		// Re-enables the colliders Init turned off, skipping any that were destroyed meanwhile.
		foreach (var c in m_colliderBackup)
		{
			if (c!=null)
			{
				c.enabled=true;
			}
		}

		if(m_fx){
			m_fx.Stop();
		}

		Destroy( this.gameObject );
	}
	
	public void CancelFlying()
	{
		StopFlying();
	}
	
	IEnumerable OnGadgetOver()
	{
		yield return new WaitForSeconds(1f);
		
		Dispose();
		Destroy( this.gameObject );
		yield break;
	}
	
}

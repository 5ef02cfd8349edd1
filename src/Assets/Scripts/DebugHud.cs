/*
 * Development-only debug overlay. Other code writes debug lines through the static Add methods.
 * Those methods fill string buffers, and Update copies the buffers to the UI Text panels once per
 * frame while the in-game HUD is shown. In Animals mode, Update also marks the nearest living
 * animal. Static toggles act on scene objects, render settings, screen resolution and test
 * shortcuts, and most keep their on/off state in static fields. OnPlayerStartingLevel captures the
 * player and the camera clear flags, so the toggles that use them need a level to have started. In
 * full release builds, or with no game manager, Start deactivates the group before subscribing to
 * any event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;


public class DebugHud : UIGroup 
{
    /// <summary>
    /// Static events that other code can subscribe to. Each is raised only through its paired
    /// instance helper, which skips the call when no handler is attached.
    /// </summary>
    public delegate void DebugHudAction();
    public static event DebugHudAction OnFakeLevelComplete;
    void SendEventFakeLevelComplete() { if (OnFakeLevelComplete != null) OnFakeLevelComplete(); }
    public static event DebugHudAction OnSkipToEndScreen;
    void SendEventSkippedToEndScreen() { if (OnSkipToEndScreen != null) OnSkipToEndScreen(); }
    public static event DebugHudAction OnAutoPressContinue;
    void SendEventAutoPressedContinue() { if (OnAutoPressContinue != null) OnAutoPressContinue(); }

    /// <summary>
    /// Static methods that need instance state reach it through this field and do nothing while it
    /// is null.
    /// </summary>
    private static DebugHud _instance;
    public static DebugHud instance { get { return _instance; } }
    
	// Components:
    // -----------

    [SerializeField] private Text m_DebugTextLasting;       // e.g. Level progress, game events etc that should last for several frames. Error? Def should last
    [SerializeField] private Text m_DebugTextUpdating;      // e.g. running times of each update loop, which in list scroll list should update every frame
    [SerializeField] private Text m_TextDebugFPS;
    [SerializeField] private bool m_TurnOnFpsForPlayInEditor = false;
    [SerializeField] GameObject m_InGameHud;
    
    /// <summary>
    /// Buffers filled by the Add methods and copied to the panels by Update, which then empties
    /// them.
    /// </summary>
    private string m_TextToDisplayInPanelLasting = "No text created yet";
    private string m_TextToDisplayInPanelUpdating = "No text created yet";

    /// <summary>
    /// Update only rewrites a panel when its flag is set, so a panel keeps its last text through
    /// frames that add no new lines.
    /// </summary>
    private bool m_PanelLastingNewTextAddedThisFrame;
    private bool m_PanelUpdatingNewTextAddedThisFrame;

    /// <summary>
    /// Gate for AddDebugTextLineUpdate. Update reopens it after each flush and
    /// EndDebugTextOutputThisFrame closes it, so lines sent after a producer ends its output are
    /// dropped until the next frame. It starts false, so lines sent before the first flush are
    /// dropped as well.
    /// </summary>
    private bool m_AcceptingMoreInputThisFrame;

    /// <summary>
    /// SetActiveState sets this to Grapple or None, and ChangeDebugMode can set it to any value.
    /// EndDebugTextOutputThisFrame only acts for the mode stored here.
    /// </summary>
    public static DebugMode m_DebugMode
    {
        get;
        private set;
    }
    public static bool m_ForceCameraToFollowExactly
    {
        get;
        private set;
    }
    public static bool m_LowResolutionMode
    {
        get;
        private set;
    }

    /// <summary>
    /// Set in OnPlayerStartingLevel. Animals mode and the grapple toggles use it, so they need a
    /// level to have started.
    /// </summary>
    private static PlayerController m_Player;

    /// <summary>
    /// Static, so the state outlives this object. Each flag starts true, meaning the feature is
    /// treated as shown.
    /// </summary>
    private static bool m_PostProcessEffectsOn = true;
    private static bool m_SkyDomeOn = true;
    private static bool m_BackgroundMountainsOn = true;
    private static bool m_PlayerCharacterOn = true;

    /// <summary>
    /// Saved at level start so ToggleSkyDome can restore the flags after switching Camera.main to a
    /// solid colour clear.
    /// </summary>
    private static CameraClearFlags m_CameraClearFlagsBackup;

    /// <summary>
    /// Cached lookups. GameObject.Find only returns active objects, so keeping the reference is
    /// what lets a toggle re-enable an object it has disabled.
    /// </summary>
    private static GameObject m_BackgroundMountains;
    private static GameObject m_PlayerCharacter;
    private static GameObject m_LayerSnow;
    private static GameObject m_LayerRockBackWall;
    private static GameObject m_LayerFrontRocks;

    /// <summary>
    /// Recorded in Awake. It is both the source for the reduced resolution and the value restored
    /// afterwards.
    /// </summary>
    private static Resolution m_ScreenResBackup;

    protected override void Awake()
    {
        base.Awake();

        if( m_DebugTextLasting == null )
        {
            Debug.LogError( "Deubg info panel has not been setup correctly, m_DebugTextGeneral is null, check the deubg canvas" );
        }

        if( m_DebugTextUpdating == null )
        {
            Debug.LogError( "Deubg info panel has not been setup correctly, m_DebugTextGrapple is null, check the deubg canvas" );
        }

        // The first instance to wake becomes the shared one, and any later copy destroys its own
        // GameObject.
        if( null == _instance )
        {
            _instance = this;
        }
        else if( _instance != this )
        {
            Destroy( gameObject );
        }

        m_ScreenResBackup = Screen.currentResolution;
        m_LowResolutionMode = false;
    }

    protected override void Start()
    {
        base.Start();
        
        if(P_GameManager.instance == null || P_GameManager.instance.IsFullReleaseBuild())
        {
            SetActiveState(false);
            return;
        }

        GlobalEvents.OnAboutToReturnToMenu += OnAboutToReturnToMenu;
        GlobalEvents.OnPlayerStartingLevel += OnPlayerStartingLevel;
        
    }

    void Update()
    {
        // The flush and the reopening of the gate only happen while the in-game HUD object is
        // active. While it is hidden, the buffers are left as they are.
        if (m_InGameHud.activeSelf)
        {
            // Clears the debug flag on every Animal found, then sets it on the closest living one,
            // so at most one animal shows its info.
            if (m_DebugMode == DebugMode.Animals)
            {
                Animal tempClosestAnimal = null;
                // A candidate wins only if it is alive and closer than this value and closer than
                // every earlier candidate.
                float tempClosestDist = 99999;

                Animal[] animals = GameObject.FindObjectsOfType<Animal>();
                foreach (Animal animal in animals)
                {
                    animal.m_ShowDebugInfoForThisAnimal = false;

                    float tempDist = Vector3.Distance(m_Player.transform.position, animal.transform.position);
                    if (tempDist < tempClosestDist && animal.m_Alive)
                    {
                        tempClosestAnimal = animal;
                        tempClosestDist = tempDist;
                    }
                }

                if (tempClosestAnimal != null)
                {
                    tempClosestAnimal.m_ShowDebugInfoForThisAnimal = true;
                }
            }

            // Only the buffer is emptied, not the panel, so lasting text stays visible until a
            // later frame adds new lasting lines.
            if (m_PanelLastingNewTextAddedThisFrame)
            {
                m_DebugTextLasting.text = m_TextToDisplayInPanelLasting;
                m_TextToDisplayInPanelLasting = string.Empty;
                m_PanelLastingNewTextAddedThisFrame = false;
            }
            
            if (m_PanelUpdatingNewTextAddedThisFrame)
            {
                m_DebugTextUpdating.text = m_TextToDisplayInPanelUpdating;
                m_TextToDisplayInPanelUpdating = string.Empty;
                m_PanelUpdatingNewTextAddedThisFrame = false;
            }

            m_AcceptingMoreInputThisFrame = true;
        }

        // Runs independently of the in-game HUD whenever the FPS object itself is active. F0
        // rounds to a whole number, so 59.7 shows as 60.
        if(m_TextDebugFPS.gameObject.activeSelf)
            m_TextDebugFPS.text = OptimizeManager.GetCurrentFPS().ToString("F0");
    }

    void OnDestroy()
    {
        GlobalEvents.OnAboutToReturnToMenu -= OnAboutToReturnToMenu;
        GlobalEvents.OnPlayerStartingLevel -= OnPlayerStartingLevel;
    }

    public static void ToggleInGameHud()
    {
        if (_instance != null && _instance.m_InGameHud != null)
        {
            _instance.m_InGameHud.SetActive( !_instance.m_InGameHud.activeSelf );
        }
    }

    public static void ToggleDebugFPSMode()
    {
        OptimizeManager.SetOptimize(OptimizeKey.LowFPS);
    }

    public static void ToggleDebugDisplayFPS()
    {
        if (_instance != null)
        {
            _instance.m_TextDebugFPS.gameObject.SetActive(!_instance.m_TextDebugFPS.gameObject.activeSelf);
        }
    }


    public override void SetActiveState( bool switchOn )
    {
    	base.SetActiveState( switchOn );

    	if (switchOn)
        {
            m_DebugMode = DebugMode.Grapple;
        }
        else
        {
            m_DebugMode = DebugMode.None;
        }
    }

    /// <summary>
    /// Appends a line only while the gate is open.
    /// </summary>
    public static void AddDebugTextLineUpdate( string text )
    {
        if( _instance != null && _instance.m_AcceptingMoreInputThisFrame )
        {
            _instance.m_TextToDisplayInPanelUpdating += text + "\n";
            _instance.m_PanelUpdatingNewTextAddedThisFrame = true;
        }
    }

    /// <summary>
    /// This buffer has no gate. The first line after a flush restarts the buffer with a timestamp
    /// prefix.
    /// </summary>
    public static void AddDebugTextLineLasting( string text )
    {
        if( _instance != null )
        {
            if( !_instance.m_PanelLastingNewTextAddedThisFrame )
            {
                // With Time.time at 12.3456, the buffer restarts as "12.346: ", and later lines
                // from the same frame are appended below it.
                _instance.m_TextToDisplayInPanelLasting = Time.time.ToString( "F3" ) + ": ";
            }

            _instance.m_TextToDisplayInPanelLasting += text + "\n";
            _instance.m_PanelLastingNewTextAddedThisFrame = true;
        }
    }

    public static void EndDebugTextOutputThisFrame( DebugMode debugMode )
    {
        // Only a caller whose mode is the active one can close the gate, so producers for other
        // modes cannot cut off the current mode's output.
        if( _instance != null && m_DebugMode == debugMode )
        {
            _instance.m_AcceptingMoreInputThisFrame = false;
        }
    }
    
    /// <summary>
    /// The cast is unchecked, so integers outside the DebugMode enum are stored as they are.
    /// </summary>
    public void ChangeDebugMode( int newMode )
    {
        // Cast it to be our presaved debug types
        ChangeDebugMode( (DebugMode)newMode );
    }
    
    public void ChangeDebugMode( DebugMode newMode )
    {
        m_DebugMode = newMode;
    }

    public void SetTimeScale( float newTimeScale )
    {
        LevelManager.instance.SetTimeScale( newTimeScale );
    }

    public static void SkipToEndScreen()
    {
        if( _instance != null )
        {
            _instance.SendEventSkippedToEndScreen();
        }
    }

    public static void PretendPlayerCompletedLevel()
    {
        if( _instance != null )
        {
            // The coroutine is started by its name string, so it must keep the name
            // CR_DelayedCompleteLevel.
            _instance.StartCoroutine( "CR_DelayedCompleteLevel" );
        }
    }

    public static void ToggleCameraFixedFollowMode()
    {
        m_ForceCameraToFollowExactly = !m_ForceCameraToFollowExactly;
    }

    public static void ToggleFog()
    {
        UnityEngine.RenderSettings.fog = !UnityEngine.RenderSettings.fog;
    }

    public static void ToggleOcclusionCulling()
    {
        Camera.main.useOcclusionCulling = !Camera.main.useOcclusionCulling;
    }

    public static void ToggleLowResolution()
    {
        Debug.Log( "Current resolution is width: " + Screen.currentResolution.width + ", height: " + Screen.currentResolution.height + ", refresh: " + Screen.currentResolution.refreshRate );

        int maxHeight = 1280;

        // m_LowResolutionMode records which branch ran last, so successive calls alternate between
        // the reduced size and the size saved in Awake.
        if (!m_LowResolutionMode)
        {
            m_LowResolutionMode = true;

            // Width is scaled by the same factor as height to keep the aspect ratio. From
            // 1440x2560, heigthScale is 2560/1280 = 2, so the new mode is 720x1280 fullscreen.
            float heigthScale = (float)m_ScreenResBackup.height / (float)maxHeight;
            int newWidth = (int)Mathf.Floor ((float)m_ScreenResBackup.width / heigthScale);
            Screen.SetResolution( newWidth, maxHeight, true );
        }
        else
        {
            m_LowResolutionMode = false;
            Screen.SetResolution( m_ScreenResBackup.width, m_ScreenResBackup.height, true );
        }

        Debug.Log( "New resolution is width: " + Screen.currentResolution.width + ", height: " + Screen.currentResolution.height + ", refresh: " + Screen.currentResolution.refreshRate );
    }

    private System.Collections.IEnumerator CR_DelayedCompleteLevel()
    {
        // Time scale is restored first because WaitForSeconds counts scaled time. That way the
        // half-second delay runs at normal speed before the game-over screen opens in its Finish
        // state.
        LevelManager.instance.ReturnToDefaultTimeScale();

        yield return new WaitForSeconds( 0.5f );

        UIRoot.ShowSubMenu<UIGameOver>( UIGameOverState.Finish, false );
    }

    public static void TogglePostProcessEffects()
    {
        // The flag flips even when the camera has no PostProcessingBehaviour. A GameObject tagged
        // UICamera must exist for the lookup.
        m_PostProcessEffectsOn = !m_PostProcessEffectsOn;

        GameObject uiCamObj = GameObject.FindGameObjectWithTag( "UICamera" );
        PostProcessingBehaviour uiCamPpBehaviour = uiCamObj.GetComponent<PostProcessingBehaviour>();
        if (uiCamPpBehaviour != null)
        {
            uiCamPpBehaviour.enabled = m_PostProcessEffectsOn;
        }
    }

    public static void ToggleHUDTemporarily()
    {
        if( _instance != null )
        {
            _instance.StartCoroutine( "CR_ToggleCanvasesThenTurnBackOn" );
        }
    }

    private System.Collections.IEnumerator CR_ToggleCanvasesThenTurnBackOn()
    {
        // Disables every canvas that exists at this moment, including this HUD's own, for ten
        // seconds of scaled time, then re-enables the same array. Canvases created during the wait
        // are not touched.
        Canvas[] canvases = FindObjectsOfType<Canvas>();

        foreach (Canvas canvas in canvases)
        {
            canvas.enabled = false;
        }

        yield return new WaitForSeconds( 10f );

        foreach (Canvas canvas in canvases)
        {
            canvas.enabled = true;
        }
		
        // The Hud is reactivated explicitly once the canvases are back on. If none is found, an
        // error is logged.
        Hud hud = FindObjectOfType<Hud> ();
        if (hud == null) {
            Debug.LogError ("Couldn't find hud object in scene");
        }
        else {
            hud.SetActiveState (true);
        }
		
    }

    public static void ToggleSkyDome()
    {
        // The flag is flipped after the change, so the first call always switches to a solid
        // colour clear.
        if (m_SkyDomeOn)
        {
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
        }
        else
        {
            Camera.main.clearFlags = m_CameraClearFlagsBackup;
        }

        m_SkyDomeOn = !m_SkyDomeOn;
    }

    public static void ToggleBackgroundMountains()
    {
        if( m_BackgroundMountains == null )
        {
            m_BackgroundMountains = GameObject.Find( "BackgroundScene" );
        }
        
        if( m_BackgroundMountains == null )
        {
            Debug.LogWarning( "No background scene of mountains found!" );
            return;
        }

        GameObject mountainsWithCave = Util.FindChildByName< Transform >( m_BackgroundMountains.transform, "MountainsBackgroundWarm" );
        GameObject mountainsWithoutCave = Util.FindChildByName< Transform >( m_BackgroundMountains.transform, "BackgroundMountainsWarm" );

        // When both named children exist, the toggle swaps which child is active instead of hiding
        // the whole root. While on, the first child is hidden and the second shown, and the next
        // call reverses this.
        if (mountainsWithCave != null && mountainsWithoutCave != null)
        {
            mountainsWithCave.SetActive( !m_BackgroundMountainsOn );
            mountainsWithoutCave.SetActive( m_BackgroundMountainsOn );
        }
        else if (m_BackgroundMountainsOn)
        {
            m_BackgroundMountains.SetActive( false );
        }
        else
        {
            m_BackgroundMountains.SetActive( true );
        }

        m_BackgroundMountainsOn = !m_BackgroundMountainsOn;
    }

    public static void TogglePlayerCharacter()
    {
        // Only try to find this once
        if( m_PlayerCharacter == null )
        {
            m_PlayerCharacter = GameObject.Find( "BaseCharacterRagdoll(Clone)" );
        }
        
        if( m_PlayerCharacter == null )
        {
            Debug.LogWarning( "Could not find spawned player ragdoll!" );
            return;
        }

        if (m_PlayerCharacterOn)
        {
            m_PlayerCharacter.SetActive( false );
        }
        else
        {
            m_PlayerCharacter.SetActive( true );
        }

        m_PlayerCharacterOn = !m_PlayerCharacterOn;
    }

    public static void ToggleLayerRockBackwall()
    {
        // Only try to find this once
        if( m_LayerRockBackWall == null )
        {
            m_LayerRockBackWall = GameObject.Find( "LayerBack_RockBackWall" );
        }
        
        if( m_LayerRockBackWall == null )
        {
            Debug.LogWarning( "Could not find layer rock backwall!" );
        }
        else if( m_LayerRockBackWall.activeInHierarchy )
        {
            m_LayerRockBackWall.SetActive( false );
        }
        else
        {
            m_LayerRockBackWall.SetActive( true );
        }
    }
  
    public static void ToggleLayerSnow()
    {
        // Only try to find this once
        if( m_LayerSnow == null )
        {
            m_LayerSnow = GameObject.Find( "LayerMid_SnowSurface" );
        }
        
        if( m_LayerSnow == null )
        {
            Debug.LogWarning( "Could not find snow layer!" );
        }
        else if( m_LayerSnow.activeInHierarchy )
        {
            m_LayerSnow.SetActive( false );
        }
        else
        {
            m_LayerSnow.SetActive( true );
        }
    }

    public static void ToggleLayerRockBlockages()
    {
        // Only try to find this once
        if( m_LayerFrontRocks == null )
        {
            m_LayerFrontRocks = GameObject.Find( "LayerFront_RockBlockages" );
        }
        
        if( m_LayerFrontRocks == null )
        {
            Debug.LogWarning( "Could not find layer front rocks!" );
        }
        else if( m_LayerFrontRocks.activeInHierarchy )
        {
            m_LayerFrontRocks.SetActive( false );
        }
        else
        {
            m_LayerFrontRocks.SetActive( true );
        }
    }

    public static void ToggleGrappleScript()
    {
        GrappleScript grappleScript = m_Player.GetComponent<GrappleScript>();
        if (grappleScript != null)
        {
            grappleScript.enabled = !grappleScript.enabled;
        }
    }

    public static void ToggleGrappleLineRender()
    {
        LineRenderer lineRenderer = m_Player.GetComponent<LineRenderer>();
        if (lineRenderer != null)
        {
            lineRenderer.enabled = !lineRenderer.enabled;
        }
    }

    public static void ToggleHardShadows()
    {
        // Works on the first Light that Unity returns and cycles its shadows from Hard to None to
        // Soft and back to Hard.
        Light mainLight = GameObject.FindObjectOfType<Light> ();

        if (mainLight != null)
        {
            LightShadows nextSoftnessMode = LightShadows.Hard;
            switch (mainLight.shadows)
            {
                case LightShadows.Hard:
                    nextSoftnessMode = LightShadows.None;
                    break;
                case LightShadows.None:
                    nextSoftnessMode = LightShadows.Soft;
                    break;
                case LightShadows.Soft:
                    nextSoftnessMode = LightShadows.Hard;
                    break;                
            }   

            mainLight.shadows = nextSoftnessMode;
        }
    }

    void OnAboutToReturnToMenu()
    {
        m_InGameHud.SetActive( false );
    }

    void OnPlayerStartingLevel()
    {
        // Runs at every level start, so the player reference and the saved clear flags always
        // belong to the current level.
        m_Player = GrappleInputManager.Instance.GetComponent<PlayerController>();
        m_CameraClearFlagsBackup = UIRoot.CurrentCamera.clearFlags;
    }
} 

/*
 * Watches the player object each frame and reports gameplay actions through
 * GlobalEvents.OnActionEvent for mission tracking. The reported actions are upward and downward
 * movement while falling, explosion-driven flight, spins, time in lava, time caught by an animal
 * and time hooked with a goat. Other components switch the tracked states with the Start/Stop,
 * Enter/Exit and hook methods. Update turns the change in position since the previous frame into
 * event amounts. In Endless mode it also raises a help request when the player has barely moved
 * for LiveOpsManager.EndlessSosTime.
 */
using UnityEngine;
//监听角色行为，用于统计任务数据
public class MissionPlayerWatcher : MonoBehaviour
{
    /// <summary>
    /// Set from outside; while true, every free-falling frame also reports BlewUpwards. It is
    /// cleared by ResetWatcher or when an animal catches the player.
    /// </summary>
    public bool IsHitByExplosion
    {
        set { m_explosionHit = value; }
        get { return m_explosionHit; }
    }

    public bool IsFalling
    {
        get { return m_isFreeFalling; }
    }

    /// <summary>
    /// Adds up across separate falls, because StartFalling does not clear it; only ResetWatcher
    /// sets it back to zero.
    /// </summary>
    public float TotalFlyingTime
    {
        get { return m_fallingTime; }
    }

    public bool StayInLaval
    {
        get { return m_isInLava; }
    }

    public bool IsBittenByAnimal
    {
        get { return m_isBittenByAnimal; }
    }

    /// <summary>
    /// All state properties read false when no PlayerController was found in Awake.
    /// </summary>
    public bool CaughtByAnimal
    {
        get 
        {
            return m_player != null && (
            m_player.m_Behaviour == BehaviourState.CaughtByAnimal 
            || m_player.m_Behaviour == BehaviourState.CaughtByAnimalAndSwinging);
        }
    }

    public bool IsDizzy
    {
        get
        {
            return m_player != null && (m_player.m_Behaviour == BehaviourState.Dazed);
        }
    }

    public bool IsDead
    {
        get
        {
            return m_player != null && (m_player.m_Behaviour == BehaviourState.Dead);
        }
    }

    public float TotalLavaLivingTime
    {
        get { return m_lavaLivingTime;}
    }

    //-----------------------------------------------
    private float m_startRecordTime;
    private float m_startRecordHeight;
    private float m_startRecordAngle;
    private Vector3 m_historyPos;
    private bool m_explosionHit;
    private bool m_isFreeFalling;
    private float m_fallingTime;
    private float m_fallingHeight;
    private bool m_stopEndlessHelp;
    private float m_endlessFallingTime;
    private Vector3 m_endlessDeltaPos;
    private PlayerController m_player;
    private bool m_isInLava;
    private bool m_isBittenByAnimal;
    private float m_bittenLivingTime;
    private float m_startEnterLavalTime;
    private float m_lavaLivingTime;
    private float m_hookGoatTime;
    private bool m_isHootWithGoat;//绳钩
    private SpinChecker m_spinChecker;
    private bool m_needHelp;//无尽模式求救

    private void Awake()
    {
        // The SpinChecker is created only when a PlayerController is present, so spin checks are
        // skipped on other objects.
        m_player = gameObject.GetComponent<PlayerController>();
        if (m_player != null)
        {
            m_spinChecker = new SpinChecker();
            m_spinChecker.Init(m_player.gameObject);
        }
    }

    /// <summary>
    /// Re-enables the endless help timer after StopEndlessHelp, and restarts the continuous-drop
    /// height used by the kill check.
    /// </summary>
    public void StartFalling()
    {
        m_isFreeFalling = true;
        m_stopEndlessHelp = false;
        m_fallingHeight = 0;
    }

    public void StopFalling()
    {
        m_isFreeFalling = false;
    }

    public void EnterLava()
    {
        // Returns early on a repeated enter so the running lava time is not lost.
        if (m_isInLava)
        {
            return;
        }
        m_lavaLivingTime = 0;
        m_isInLava = true;
    }

    public void ExitLava()
    {
        m_isInLava = false;
        // Sends the time left over from the last 0.1 s batch, unless the player is dead.
        if (m_lavaLivingTime > 0 && !IsDead)
        {
            GlobalEvents.OnActionEvent.Invoke(ActionType.SurviveInLavaPatch, m_lavaLivingTime);
            m_lavaLivingTime = 0;
        }
    }

    public void StartHookWithGoat()
    {
        m_isHootWithGoat = true;
        m_hookGoatTime = 0;
    }

    public void GrappleReturned()
    {
        m_isHootWithGoat = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (IsDead)
        {
            return;
        }

        // Moves the stored position to the current one while the game is not in Normal state, so
        // movement during pauses or other states is not counted as a jump on resume.
        if (LevelManager.instance.m_GameState != GameState.Normal)
        {//ignore when pausing or other state.
            m_historyPos = transform.position;
            return;
        }
        Vector3 deltaPos = transform.position - m_historyPos;
        if (m_isFreeFalling)
        {
            // Only continuous descent adds to the falling height; any frame that rises or holds
            // still resets it to zero.
            if (deltaPos.y > 0)
            {
                m_fallingHeight = 0;
                GlobalEvents.OnActionEvent.Invoke(ActionType.FlyUpwards, deltaPos.y);
            }
            else if (deltaPos.y < 0)
            {
                m_fallingHeight += -deltaPos.y;
                GlobalEvents.OnActionEvent.Invoke(ActionType.FallingDown, -deltaPos.y);
            }
            else
            {
                m_fallingHeight = 0;
            }
            
            m_fallingTime += Time.deltaTime;
            if (m_spinChecker != null)
            {
                m_spinChecker.Update();
            }
            if (m_explosionHit)
            {
                GlobalEvents.OnActionEvent.Invoke(ActionType.BlewUpwards, Mathf.Abs(deltaPos.y));
            }
            // Example: three falling frames of 80 units each reach 240 on the third frame, which
            // kills the player as out of bounds.
            if(m_fallingHeight > 200)
            {
                m_player.Kill(CauseOfDeath.OutOfLevelBounds);
            }
        }
        else
        {
            if (m_spinChecker != null)
            {
                m_spinChecker.Stop();
            }
        }
        if (m_isInLava)
        {
            m_lavaLivingTime += Time.deltaTime;
            // Lava time is reported in batches of just over 0.1 s; ExitLava flushes whatever
            // remains.
            if (m_lavaLivingTime > 0.1f)
            {
                GlobalEvents.OnActionEvent.Invoke(ActionType.SurviveInLavaPatch, m_lavaLivingTime);
                m_lavaLivingTime = 0;
            }
        }
        if (m_isBittenByAnimal)
        {
            // While caught, bitten time is sent in 0.1 s batches; on release, the remainder is
            // flushed and the flag is cleared.
            if (CaughtByAnimal)
            {
                m_bittenLivingTime += Time.deltaTime;
                if (m_bittenLivingTime > 0.1f)
                {
                    GlobalEvents.OnActionEvent.Invoke(ActionType.StandForMountaincatBitten, m_bittenLivingTime);
                    m_bittenLivingTime = 0;
                }
            }
            else
            {
                m_isBittenByAnimal = false;
                if (m_bittenLivingTime > 0)
                {
                    GlobalEvents.OnActionEvent.Invoke(ActionType.StandForMountaincatBitten, m_bittenLivingTime);
                    m_bittenLivingTime = 0;
                }
            }
        }
        else
        {
            // The first caught frame only arms tracking and cancels the explosion flag, so no
            // BlewUpwards is reported while held.
            if (CaughtByAnimal)
            {
                m_isBittenByAnimal = true;
                m_bittenLivingTime = 0;
                m_explosionHit = false;
            }
        }

        if (m_isHootWithGoat)
        {
            m_hookGoatTime += Time.deltaTime;
            if (m_hookGoatTime > 0.1f)
            {
                GlobalEvents.OnActionEvent.Invoke(ActionType.HookWithGoat, m_hookGoatTime);
                m_hookGoatTime = 0;
            }
        }
        else
        {
            // Runs on the first frame after GrappleReturned to flush any unreported hook time.
            if (m_hookGoatTime > 0)
            {
                GlobalEvents.OnActionEvent.Invoke(ActionType.HookWithGoat, m_hookGoatTime);
                m_hookGoatTime = 0;
            }
        }
        m_historyPos = transform.position;

        if (!m_stopEndlessHelp)
        {
            m_endlessFallingTime += Time.deltaTime;
            m_endlessDeltaPos += deltaPos;
            // Moving more than 10 units vertically or 5 horizontally since the last reset counts
            // as progress. It restarts the timer and withdraws any open help request.
            if (Mathf.Abs(m_endlessDeltaPos.y) > 10 || Mathf.Abs(m_endlessDeltaPos.x) > 5)
            {
                m_endlessDeltaPos = Vector3.zero;
                m_endlessFallingTime = 0;
                if (m_needHelp)
                {
                    GlobalEvents.OnEndlessNeedHelp.Invoke(false);
                    m_needHelp = false;
                }
            }
            // Sends the request once per stall, and only in Endless mode; m_needHelp blocks
            // repeats until progress is made.
            if (!m_needHelp && LevelManager.instance.m_GameMode == GameMode.Endless && m_endlessFallingTime > LiveOpsManager.EndlessSosTime)
            {
                m_needHelp = true;
                GlobalEvents.OnEndlessNeedHelp.Invoke(true);
            }
        }
        
    }

    /// <summary>
    /// Clears falling, explosion, lava, bite and hook timers, and resynchronises the stored
    /// position so the next frame's movement starts from here.
    /// </summary>
    public void ResetWatcher()
    {
        m_isFreeFalling = false;
        m_explosionHit = false;
        m_startRecordTime = Time.timeSinceLevelLoad;
        m_startRecordHeight = transform.position.y;
        m_startRecordAngle = base.gameObject.transform.localRotation.z;
        m_historyPos = transform.position;
        m_fallingTime = 0;
        m_isInLava = false;
        m_isBittenByAnimal = false;
        m_bittenLivingTime = 0;
        m_lavaLivingTime = 0;
        m_hookGoatTime = 0;
        m_fallingHeight = 0;
        if (m_spinChecker != null)
        {
            m_spinChecker.Stop();
        }
    }

    /// <summary>
    /// Halts the help timer until the next StartFalling.
    /// </summary>
    public void StopEndlessHelp()
    {
        m_stopEndlessHelp = true;
        m_endlessFallingTime = 0;
    }
}

/// <summary>
/// Counts full turns of the target around the z axis. It adds up signed per-frame angle changes and
/// sends FallingSpin with the number of complete 360° turns.
/// </summary>
class SpinChecker
{
    private GameObject m_target;
    private float m_TotalAngle;
    private float m_LastAngle;

    public SpinChecker()
    {
    }

    public void Init(GameObject target)
    {
        m_target = target;
        Stop();
    }

    public void Stop()
    {
        m_TotalAngle = 0;
        if (m_target != null)
        {
            m_LastAngle = m_target.transform.eulerAngles.z;
        }
    }

    public void Update()
    {
        if (m_target == null)
        {
            return;
        }

        float delta = GetDeltaAngle();
        //check is reverse direction.
        if (delta * m_TotalAngle < 0)
        {//reset
            Stop();
            return;
        }

        int tiggerCount = 0;
        m_TotalAngle += delta;
        // Keeps the remainder after each full turn. Example: a total of 350 plus a delta of 20
        // gives 370, which reports one spin and keeps 10.
        while (Mathf.Abs(m_TotalAngle) >= 360f)
        {
            m_TotalAngle += m_TotalAngle > 0 ? -360: 360;
            tiggerCount++;
        }
        if (tiggerCount > 0)
        {
            GlobalEvents.OnActionEvent.Invoke(ActionType.FallingSpin, tiggerCount);
        }
    }

    private float GetDeltaAngle()
    {
        if (m_target == null)
        {
            return 0;
        }
        float angle = m_target.transform.eulerAngles.z - m_LastAngle;
        // Wraps the change into the range (-180, 180) so crossing 0° reads as a small step.
        // Example: from 350 to 10 gives -340, which wraps to +20.
        while (Mathf.Abs(angle) >= 180)
        {
            angle += angle > 0 ? -360 : 360;
        }
        m_LastAngle = m_target.transform.eulerAngles.z;
        return angle;
    }

}

/*
 * Gives the player a single repulsor gadget. When its trigger circle touches an animal's
 * "Collision_Main" collider, it pushes the player back, then fires a punch-fist object at the
 * animal. When the fist lands, it applies an impulse to the animal and shakes the camera. Setup
 * creates and initializes the one instance, Init records it in the static field, and Clean
 * destroys it and clears that field.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Gadget_HazardRepulsorUnit : GadgetBase
{
    /// <summary>
    /// Set in Init and cleared by Clean; Setup checks it so that a second call does not create
    /// another gadget.
    /// </summary>
    private static Gadget_HazardRepulsorUnit _instance = null;
    [SerializeField] private ParticleSystem    m_fx    = null;
    [SerializeField] private GameObject        m_punchPrefab = null;
    [SerializeField] private CircleCollider2D  m_collider = null;
    private const string K_COLLISION_MAIN = "Collision_Main";

    /// <summary>
    /// Fallback wait time for OnAcviting; Init replaces it with the particle system's main duration
    /// when m_fx is assigned.
    /// </summary>
    private float m_duration = 0.2f;
    /// <summary>
    /// Init writes this into m_collider, overriding whatever radius the prefab's collider had.
    /// </summary>
    private float m_colliderRadius = 3.5f;

    //pushback param
    private float m_MinYDistFromPlayerNeededForNormalRepulsorBlast = 0.5f;
    /// <summary>
    /// Subtracted from the animal's y to place the impulse origin just below the animal when the
    /// animal is not clearly above the player.
    /// </summary>
    private float m_RepulsorYOffsetFudge = 0.7f;
    /// <summary>
    /// Strength and spin passed to the player's pushback, which is applied at the moment of
    /// contact.
    /// </summary>
    private float m_PlayerPushbackForceFromUsingRepulsor = 4.0f;
    private float m_RepulsorAngularVelocityForPlayerPushback = 150.0f;
    /// <summary>
    /// Spin and strength of the impulse the animal receives when the fist lands.
    /// </summary>
    private float m_RepulsorAngularVelocity = 100.0f;
    private float m_RepulsorForce = 32.0f;


    public static void Setup(PlayerController pc)
    {
        if (_instance != null)
        {
            return;
        }
        // Created with a null parent; Init re-parents it to the player, and it is Init that sets
        // _instance.
        var gadget = UIRoot.CurrentSceneMenu.CreateInstance<Gadget_HazardRepulsorUnit>(null);
        if (gadget != null)
        {
            gadget.Init(pc);
        }
    }

    public static Gadget_HazardRepulsorUnit Instance
    {
        get { return _instance; }
    }

    public static void Clean()
    {
        if (_instance == null)
        {
            return;
        }
        Destroy(_instance.gameObject);
        _instance = null;
    }

    public override void Init(PlayerController c)
    {
        base.Init(c);
        _instance = this;
        SetParent(c);
        name = "Gadget_HazardRepulsorUnit";

        //set duration

        if(m_fx != null)
        {
            m_duration = m_fx.main.duration;

            // Resets the effect's world rotation so that it starts unrotated by the player parent
            // it was just attached to.
            m_fx.transform.rotation = Quaternion.identity;
        }


        //set collider
        if (m_collider != null)
        {
            m_collider.radius     = m_colliderRadius;
        }
    }

    /// <summary>
    /// Plays the effect, waits m_duration (one particle cycle when m_fx is set), then stops it.
    /// </summary>
    IEnumerator OnAcviting()
    {
        if (m_fx != null)
        {
            m_fx.Play();
        }

        yield return new WaitForSeconds(m_duration);

        if (m_fx != null)
        {
            m_fx.Stop();
        }
        yield return null;

    }

    /// <summary>
    /// Each call instantiates a new fist one unit below the player, sends it at the animal, and
    /// forwards onPunched as the fist's completion callback; the activate sound plays immediately,
    /// not on impact.
    /// </summary>
    public void OnLockTarget(Animal animal, System.Action onPunched = null)
    {
        GadgetPunchFist fist = GetsPunchFist();
        fist.transform.position = m_player.transform.position + new Vector3(0, -1, 0);
        fist.Punch(animal.gameObject, () =>
        {
            if (onPunched != null)
            {
                onPunched();
            }
        });
     
        SoundManager.Instance.PlayEvent(SFXLib.FX.Gadgets_RepulsorActivate, transform.position);
    }


    private GadgetPunchFist GetsPunchFist()
    {
        GameObject fistObj = Instantiate(m_punchPrefab);
        GadgetPunchFist fist = fistObj.GetComponent<GadgetPunchFist>();
        // The fist is given this gadget's particle system to use.
        fist.m_pfx = m_fx;
        return fist;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only a collider named exactly "Collision_Main" that has a parent counts, and the Animal
        // component is looked up on that parent.
        if (other.name.Equals(K_COLLISION_MAIN) && other.transform.parent != null)
        {
            Animal animal = other.transform.parent.GetComponent<Animal>();
            if(animal != null && m_player != null)
            {
                //quickfix for Test5 Trello 68:
                Vector2 repulsorSpawnPoint;
                // With the player at y=0, an animal at y=0.6 (above 0.5) gets the player's
                // position as origin; an animal at y=0.3 gets (player.x, 0.3-0.7=-0.4), so the
                // push comes from below it.
                if (animal.transform.position.y > m_player.transform.position.y + m_MinYDistFromPlayerNeededForNormalRepulsorBlast)
                {
                    repulsorSpawnPoint = (Vector2)m_player.transform.position;
                }
                else
                {
                    repulsorSpawnPoint = new Vector2(m_player.transform.position.x, animal.transform.position.y - m_RepulsorYOffsetFudge);
                }


                // The player's pushback happens now, from the animal's current position; the
                // animal's impulse waits for the fist and uses the origin captured above, not the
                // animal's position at impact.
                m_player.ApplyPushbackForce((Vector2)animal.transform.position, m_PlayerPushbackForceFromUsingRepulsor, m_RepulsorAngularVelocityForPlayerPushback);
                OnLockTarget(animal, () =>
                {
                    //adding new force code
                    animal.ApplyImpulseForce(repulsorSpawnPoint, m_RepulsorForce, m_RepulsorAngularVelocity);
                    CameraShaker.instance.StartCamShake(ShakeType.WallCollisionHeavy, gameObject);
                });
            }
        }
    }
}

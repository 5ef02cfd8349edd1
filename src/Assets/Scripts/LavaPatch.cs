/*
 * Heats PhysicalDestructible objects while their "Collision_Main" collider is inside this trigger,
 * using the rate read from LevelManager in Start. In endless configurations that disallow lava, it
 * deactivates its grandparent object.
 */
using UnityEngine;

public class LavaPatch : SceneObject
{
    private float m_RateOfHeatTransfer;

    protected override void Start()
    {
        base.Start();
        this.m_RateOfHeatTransfer = LevelManager.instance.m_LavaPatchHeatTransferRate;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.name)
        {
            case "Collision_Main":
                {
                    PhysicalDestructible obj = other.transform.parent.GetComponent<PhysicalDestructible>();
                    if (obj != null)
                    {
                        // Heat is passed per fixed step. For example, a rate of 5 with
                        // fixedDeltaTime 0.02 gives 0.1.
                        obj.OnHotAreaEntered(this.m_RateOfHeatTransfer * Time.fixedDeltaTime, this);
                    }
                    break;
                }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        switch (other.name)
        {
            case "Collision_Main":
                {
                    PhysicalDestructible obj = other.transform.parent.GetComponent<PhysicalDestructible>();
                    if (obj != null)
                    {
                        obj.OnHotAreaLeft(this);
                    }
                    break;
                }
        }
    }

    protected override bool DisableInEndlessModeIfNotAllowed(EndlessBaseConfig endlessBaseConfig)
    {
        // Returns true whenever lava is disallowed and a parent exists, even with no grandparent
        // to deactivate. Otherwise it returns false.
        if (!endlessBaseConfig.m_AllowLava && this.transform.parent != null)
        {
            if (this.transform.parent.parent != null)
            {
                this.transform.parent.parent.gameObject.SetActive(false);
            }

            return true;
        }
        else
        {
            return false;
        }
    }
}

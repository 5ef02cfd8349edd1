/*
 * Screen that holds a story mission item and an anchor and initialises once, on its first
 * activation; InitData has an empty body, so that first activation only sets m_Initialised.
 */
using UnityEngine;

public class UIStoryMissionScreen : UIGroup
{
    public UIStoryMissionItem storyMissionItem;

    public Transform storyMissionAnchor;

#pragma warning disable CS0414
    private bool m_Initialised = false;
#pragma warning restore CS0414

    protected override void Awake()
    {
        base.Awake();


    }

    /// <summary>
    /// This empty override replaces UIGroup's Start, so the base Start does not run for this
    /// screen.
    /// </summary>
    protected override void Start()
    {

    }

    void InitPanelInfo()
    {
        InitData();

        m_Initialised = true;
    }

    void InitData()
    {

    }


    public override void SetActiveState(bool switchOn)
    {
        base.SetActiveState(switchOn);

        if (switchOn)
        {
            if (!m_Initialised)
            {
                InitPanelInfo();
            }
        }
        else
        {

        }
    }
}

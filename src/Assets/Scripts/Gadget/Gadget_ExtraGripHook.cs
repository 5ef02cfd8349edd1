using UnityEngine;

/// <summary>
/// Extra grip hook gadget: while it is active the grapple doesn't come loose (the player isn't knocked off the line
/// and mountain cats can't pull him down), and the hook makes its own sound each time it bites.
/// </summary>
public class Gadget_ExtraGripHook : GadgetBase
{
    private static Gadget_ExtraGripHook _instance = null;

    public static bool IsActived
    {
        get { return _instance != null; }
    }

    public static void Setup(PlayerController pc)
    {
        if (_instance != null)
        {
            return;
        }

        GameObject gadgetObj = new GameObject("Gadget_ExtraGripHook");
        Gadget_ExtraGripHook gadget = gadgetObj.AddComponent<Gadget_ExtraGripHook>();
        gadget.Init(pc);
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

    public static void TriggerHookSound(float delay)
    {
        if (_instance == null)
        {
            return;
        }
        SoundManager.Instance.PlayEvent(SFXLib.FX.Gadgets_ExtraGripHookActivate, _instance.transform, delay);
    }

    public override void Init(PlayerController pc)
    {
        base.Init(pc);
        _instance = this;
        SetParent(pc);
    }
}

// Stand-in for the Swrve Unity SDK (SwrveComponent, SwrveSDK), the analytics and messaging service: it takes the
// events and logs each as one line; no network.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Settings of the SDK; the stand-in reads none of them.
public class SwrveConfig
{
}

public class SwrveSDK
{
    public bool Initialised { get; private set; }

    public virtual void Init(MonoBehaviour container, int appId, string apiKey, SwrveConfig config = null)
    {
        Initialised = true;
        Debug.Log("[Swrve] init app " + appId);
    }

    public virtual void NamedEvent(string name, Dictionary<string, string> payload = null)
    {
        Debug.Log("[Swrve] event " + name + Format(payload));
    }

    public virtual void UserUpdate(Dictionary<string, string> attributes)
    {
        Debug.Log("[Swrve] user update" + Format(attributes));
    }

    // An item bought with in-game currency.
    public virtual void Purchase(string item, string currency, int cost, int quantity)
    {
        Debug.Log("[Swrve] purchase " + item + " x" + quantity + " for " + cost + " " + currency);
    }

    // A real-money purchase.
    public virtual void Iap(int quantity, string productId, double productPrice, string currency)
    {
        Debug.Log("[Swrve] iap " + productId + " x" + quantity + " for " + productPrice + " " + currency);
    }

    static string Format(Dictionary<string, string> payload)
    {
        if (payload == null || payload.Count == 0) return string.Empty;
        var sb = new StringBuilder(" {");
        bool first = true;
        foreach (KeyValuePair<string, string> pair in payload)
        {
            sb.Append(first ? "" : ", ").Append(pair.Key).Append('=').Append(pair.Value);
            first = false;
        }
        return sb.Append('}').ToString();
    }
}

public class SwrveComponent : MonoBehaviour
{
    static SwrveComponent s_Instance;

    // The SwrveComponent of the scene (set in Awake, else found); null, with an error logged, if there is none.
    public static SwrveComponent Instance
    {
        get
        {
            if (!s_Instance) s_Instance = FindObjectOfType<SwrveComponent>();
            if (!s_Instance) Debug.LogError("[Swrve] There needs to be one active SwrveComponent on a GameObject in the scene");
            return s_Instance;
        }
    }

    public SwrveSDK SDK = new SwrveSDK();

    protected virtual void Awake()
    {
        if (!s_Instance) s_Instance = this;
    }

    public virtual void Init(int appId, string apiKey, SwrveConfig config = null)
    {
        SDK.Init(this, appId, apiKey, config);
    }

    // Shorthand for SDK.NamedEvent.
    public void NamedEvent(string name, Dictionary<string, string> payload = null)
    {
        SDK.NamedEvent(name, payload);
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(s_Instance, this)) s_Instance = null;
    }
}

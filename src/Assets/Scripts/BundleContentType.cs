/// <summary>
/// The two kinds of bundle content, coins or gadgets; Coin is 0.
/// </summary>
public enum BundleContentType
{
    Coin,
    Gadgets,
}

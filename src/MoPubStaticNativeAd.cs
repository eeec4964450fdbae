/// <summary>
/// An empty subclass of AbstractNativeAd that adds no members or behaviour of its own.
/// </summary>
public class MoPubStaticNativeAd : AbstractNativeAd
{
}

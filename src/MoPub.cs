/// <summary>
/// Exposes the base SDK name with "+unity" removed, cached after the first read.
/// </summary>
public class MoPub : MoPubAndroid
{
    private static string _sdkName;

    public static string SdkName {
        get {
            return _sdkName ?? (_sdkName = GetSdkName().Replace("+unity", ""));
        }
    }
}

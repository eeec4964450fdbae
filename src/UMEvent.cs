/// <summary>
/// 自定义的UMEvent,意味着事件的类型不是固定的，可以自己去设置
/// </summary>
public  static class UMEvent 
{
    /// <summary>
    /// Public static fields rather than const, so they can be changed at runtime.
    /// </summary>
    public static string StartGame = "cishu1";//进入游戏
    public static string StartLv = "guanka1";//开始关卡
    public static string FailedLv = "guanka2";//关卡失败
    public static string WinLv = "guanka3";//关卡通关
}

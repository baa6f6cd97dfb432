// Stand-in for the outside status-bar helper that colours the device's status and navigation bars:
// no device bars here, so it keeps the colours it is given.
public static class ApplicationChrome
{
    public static uint navigationBarColor { get; set; }
    public static uint statusBarColor { get; set; }
}

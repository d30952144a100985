namespace QuataTro.Automation
{
    /// <summary>The message log; only named by using aliases.</summary>
    public static class GelogMsgLog
    {
    }

    /// <summary>The message log; only named by using aliases.</summary>
    public static class MessageLog
    {
    }
}

namespace QuataTro.Automation
{
    /// <summary>
    /// A boolean event; State is what the high byte of an analog event's status holds.
    /// </summary>
    public class BooleanEvent
    {
        public enum State
        {
            Alarm,
            Hold,
            Boolean
        }
    }
}

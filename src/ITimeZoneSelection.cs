namespace EventApp
{
    /// <summary>Told which time zone the time-zone picker chose for the programme.</summary>
    public interface ITimeZoneSelection
    {
        void onSelectedEventTimeZone();
        void onSelectedLocalTimeZone();
    }
}

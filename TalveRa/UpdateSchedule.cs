namespace TalveRa
{
    // update schedule options
    public enum UpdateSchedule
    {
        UpdateNow,
        UpdateLater,
        NoUpdate
    }
}

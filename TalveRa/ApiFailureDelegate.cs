namespace TalveRa
{
    // delegate for current fail
    public delegate void ApiFailureDelegate(bool sendingError, string message);
}

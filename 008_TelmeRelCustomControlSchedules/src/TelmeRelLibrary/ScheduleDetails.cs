namespace SharedLib.Library
{
    /// <summary>
    /// Schedule of the delegates in instance.cs (nothing reads its members).
    /// </summary>
    internal class ScheduleDetails
    {
    }
}

namespace Meeting { public class MeetingServer { public static void Main(string[] a) { } } }

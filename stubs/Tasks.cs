// Stands in for the Windows Phone SDK, which can't run here: the launchers, each of whose Show
// writes one line saying what it would start, and an analytics service, which does nothing.
using System;

namespace Microsoft.Phone.Tasks
{
    public class PhoneCallTask
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }

        public void Show()
        {
            Console.WriteLine("PhoneCallTask: call " + PhoneNumber + " (" + DisplayName + ")");
        }
    }

    public class SmsComposeTask
    {
        public string To { get; set; }

        public void Show()
        {
            Console.WriteLine("SmsComposeTask: text " + To);
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }

        public void Show()
        {
            Console.WriteLine("EmailComposeTask: mail " + To);
        }
    }
}

namespace FlurryWP7SDK
{
    public static class Api
    {
        public static void LogEvent(string eventName)
        {
        }
    }
}

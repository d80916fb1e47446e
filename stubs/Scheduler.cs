// Stands in for the Windows Phone SDK, which can't run here: the scheduler of background agents,
// whose part (calling OnInvoke) the host plays.
using System;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledTask
    {
        public string Name { get; set; }
    }

    public class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name)
        {
            Name = name;
        }
    }

    public abstract class ScheduledTaskAgent
    {
        /// <summary>
        /// Set once the agent calls NotifyComplete.
        /// </summary>
        public bool IsCompleted { get; private set; }

        protected abstract void OnInvoke(ScheduledTask task);

        protected void NotifyComplete()
        {
            IsCompleted = true;
        }

        /// <summary>
        /// The host's call, as the phone's scheduler makes it.
        /// </summary>
        public void Invoke(ScheduledTask task)
        {
            OnInvoke(task);
        }
    }

    public static class ScheduledActionService
    {
        /// <summary>
        /// The phone would run the agent again after the delay; here the host runs it.
        /// </summary>
        public static void LaunchForTest(string name, TimeSpan delay)
        {
        }
    }
}

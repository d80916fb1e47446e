using System;

namespace RenleVex
{
    public static class TaskHelper
    {
        /// <summary>
        /// Runs a launcher's Show. Show throws InvalidOperationException when a launcher is opened
        /// twice in a row; that failure is swallowed, and any other passes on.
        /// </summary>
        public static void SafeExec(Action show)
        {
            try
            {
                show();
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}

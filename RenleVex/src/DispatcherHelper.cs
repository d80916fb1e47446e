using System;
using System.Windows;

namespace RenleVex
{
    public static class DispatcherHelper
    {
        /// <summary>
        /// Hands the action to the UI thread and returns at once.
        /// </summary>
        public static void OnUI(Action action)
        {
            Deployment.Current.Dispatcher.BeginInvoke(action);
        }
    }
}

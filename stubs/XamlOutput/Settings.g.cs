// Stands in for the Windows Phone SDK's XAML compiler, which is not here: its output for Settings.xaml.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dial.Secondary
{
    public partial class Settings
    {
        internal Button ButtonCrawl;

        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/Dial.Secondary;component/Settings.xaml", UriKind.Relative));
            ButtonCrawl = (Button)FindName("ButtonCrawl");
        }
    }
}

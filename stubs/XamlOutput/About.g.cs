// Stands in for the Windows Phone SDK's XAML compiler, which is not here: its output for About.xaml.
using System;
using System.Windows;

namespace Dial.Secondary
{
    public partial class About
    {
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/Dial.Secondary;component/About.xaml", UriKind.Relative));
        }
    }
}

// Stands in for the Windows Phone SDK's XAML compiler, which is not here: its output for Profile.xaml.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dial.Secondary
{
    public partial class Profile
    {
        internal ListBox lbDetails;

        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/Dial.Secondary;component/Profile.xaml", UriKind.Relative));
            lbDetails = (ListBox)FindName("lbDetails");
        }
    }
}

// Stands in for the Windows Phone SDK's XAML compiler, which is not here: its output for ContactCard.xaml.
using System;
using System.Windows;
using Microsoft.Phone.Shell;

namespace Dial.Secondary
{
    public partial class ContactCard
    {
        internal Profile profile;
        internal ApplicationBarIconButton CallButton;

        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/Dial.Secondary;component/ContactCard.xaml", UriKind.Relative));
            profile = (Profile)FindName("profile");
            CallButton = (ApplicationBarIconButton)FindName("CallButton");
        }
    }
}

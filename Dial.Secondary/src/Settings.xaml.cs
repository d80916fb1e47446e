/*
 * Code-behind for a settings page whose only handler passes a button click on to the shared main
 * view model's BeginCrawl method.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using RenleVex.ViewModel;
namespace Dial.Secondary
{
    public partial class Settings : PhoneApplicationPage
    {
        public Settings()
        {
            InitializeComponent();
        }

        private void ButtonCrawl_Click(object sender, RoutedEventArgs e)
        {
            ViewModels.MainStatic.BeginCrawl();
        }
    }
}

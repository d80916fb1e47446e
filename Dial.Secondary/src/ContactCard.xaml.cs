/*
 * Code-behind for a phone page that places a call to the contact currently selected in the shared
 * main view model, using that contact's name and quick-dial number.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.IO.IsolatedStorage;
using Dial.Secondary;
using RenleVex.ViewModel;
using RenleVex;

namespace Dial.Secondary
{
    public partial class ContactCard : PhoneApplicationPage
    {
        public ContactCard()
        {
            InitializeComponent();
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            var context = ViewModels.MainStatic;

            PhoneCallTask phoneCallTask = new PhoneCallTask();
            phoneCallTask.DisplayName = context.SelectedContact.Name;
            phoneCallTask.PhoneNumber = context.SelectedContact.QuickPhone;
            // Records the contact as recent before showing the dialer, because showing the task
            // takes the app out of the foreground.
            context.AddContactToRecent(context.SelectedContact);

            TaskHelper.SafeExec(phoneCallTask.Show);
        }
        

    }

}

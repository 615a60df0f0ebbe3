/*
 * Loads the page's XAML, then for each of up to twenty phone-number layouts moves the label,
 * information row and divider to the end and names the row from the label text.
 */
using System.Linq;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Contacts
{
    /// <summary>
    /// Page for the Contact Details view
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactDetailsPage :
        BaseAppPage<IContactDetailsPageViewModel>
    {
        public ContactDetailsPage()
        {
            InitializeComponent();
            // display up to 20 Phone Numbers
            for (int i = 0; i < 20; i++)
            {
                // Ids run from phoneLayout1 to phoneLayout20; a missing one gives null and is
                // skipped.
                var child = ContactLayout.Children
                    .FirstOrDefault(c => c.AutomationId == $"phoneLayout{i + 1}");

                // Layouts lacking a leading Label, a ContactInformationRow or a BoxView stay
                // unchanged.
                if (child is StackLayout layout &&
                    layout.Children[0] is Xamarin.Forms.Label label1 &&
                    layout.Children.FirstOrDefault(c => c is SyreRa.UI.ContentViews.MainTabs.Contacts.ContactInformationRow) is SyreRa.UI.ContentViews.MainTabs.Contacts.ContactInformationRow display &&
                    layout.Children.FirstOrDefault(c => c is Xamarin.Forms.BoxView) is Xamarin.Forms.BoxView box)
                {
                    // Removing then re-adding puts the three views after any other children, in
                    // label, row, divider order.
                    layout.Children.Remove(label1);
                    layout.Children.Remove(display);
                    layout.Children.Remove(box);
                    layout.Children.Add(label1);
                    // Only spaces are stripped: "Mobile Phone" gives "MobilePhoneDisplay", and
                    // null text gives "Display".
                    display.AutomationId = $"{label1.Text?.Replace(" ", "")}Display";
                    layout.Children.Add(display);
                    layout.Children.Add(box);
                }
            }
        }
    }
}

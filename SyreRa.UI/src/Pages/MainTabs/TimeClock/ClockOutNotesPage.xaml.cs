/*
 * Page for entering clock-out notes, typed to its view model through the base page. Appearing
 * focuses the notes editor after a delay, and disappearing clears the content view's gestures and
 * unfocuses the editor.
 */
using System;
using System.Threading.Tasks;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClockOutNotesPage : BaseAppPage<IClockOutNotesPageViewModel>
    {
        private const int NotesTextLimit = 200;
        private TapGestureRecognizer _editorTapGestureRecognizer;

        public ClockOutNotesPage() => InitializeComponent();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Focus is requested 250 ms later on the main thread rather than directly inside
                // OnAppearing.
                await Task.Delay(250);
                NotesEditor.Focus();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ClockOutNotesPageContentView.GestureRecognizers.Clear();
            // Unfocus is delayed the same 250 ms, so it runs after the page has begun
            // disappearing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(250);
                NotesEditor.Unfocus();
            });
        }
    }
}

/*
 * Question-list page whose back button first asks the hybrid web view to go back, and leaves the
 * page only when no internal back happened.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Questions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionListPage : BaseAppPage<Entities.Interfaces.MainTabs.Projects.Questions.IQuestionListPageViewModel>
    {
        public QuestionListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pops this page; async void fits the event-handler signature.
        /// </summary>
        async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            hybridQuestionListWebView.TryGoBack();
            // Returning true consumes the back press, so the page stays.
            if (hybridQuestionListWebView.CompletedInternalBack)
                return true;
            else
                return base.OnBackButtonPressed();
        }
    }
}

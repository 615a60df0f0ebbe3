using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Questions;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Questions
{
    /// <summary>
    /// Shows one project's question list in a web view, keyed by ProjectId and gated on the
    /// signed-in user's token.
    /// </summary>
    public class QuestionListPageViewModel : NavigatingViewModel, IQuestionListPageViewModel, INavigatingViewModel
    {
        #region Data Members

        private string _authenticationToken;
        #endregion

        #region Constructors

        public QuestionListPageViewModel(IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(null, null, userDataHelper, navigationHelper)
        {
            // Load is a no-op once a token is held; RetryLoadData always re-reads it.
            Load = BaseCommand.FromAction(g => LoadDataInternal());

            RetryLoadData = BaseCommand.FromAction(g => RetryLoadDataInternal());
        }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        /// <summary>Gets or sets the id of the project whose questions are shown</summary>
        public int ProjectId { get; set; }

        #endregion

        #region Overrides of BaseViewModel

        /// <inheritdoc />
        /// <summary>Requests that data be passed to the view model</summary>
        public override object TransferredData
        {
            set
            {
                // Any value that is not a boxed int, including null, is ignored and the previous
                // ProjectId is kept.
                var projectId = value as int?;
                if (projectId == null)
                    return;

                ProjectId = projectId.Value;
            }
        }

        /// <inheritdoc />
        /// <summary>Represents the authentication token required by the network request</summary>
        /// <remarks>
        ///     Note that this property actually calles OnPropertyChanged because changing this
        ///     property could indirectly cause changes to other properties.
        /// </remarks>
        public string ValidationToken
        {
            get => _authenticationToken;
            set { _authenticationToken = value;
                OnPropertyChanged(); }
        }

        /// <inheritdoc />
        /// <summary>
        ///     Reloads the main data for this view.
        /// </summary>
        public ICommand RetryLoadData { get; set; }

        /// <summary>
        /// Gets the full URL of this Questions list page to load in a WebView
        /// </summary>
        public string QuestionListPageUrl
        {
            get
            {
                // The project number is formatted with the invariant culture so the query value
                // has no culture-specific digits or separators.
                var formattedQuestionListAspxUrl =
                    string.Format(CultureInfo.InvariantCulture,
                        "shared/questionlist.aspx?projectoid={0}",
                        ProjectId);

                // This is exactly how we need to display this page.
                var formattedQuestionListPageUrl =
                    ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri +
                    WebUtility.UrlEncode(ClientConstants.SyreRaBaseUri.AbsoluteUri +
                                         "mobile/" +
                                         formattedQuestionListAspxUrl);

                return formattedQuestionListPageUrl;
            }
        }

        /// <inheritdoc />
        /// <summary>
        ///     An <see cref="ICommand"/> that navigates back to the previous view
        /// </summary>
        public ICommand NavigateBack => BaseCommand.FromTask(async () => await NavigateBackAsync());

        /// <inheritdoc />
        /// <summary>Clears all application data from the local collections</summary>
        /// <remarks>
        ///     This should only be used as part of a Logout flow when local data would
        ///     not be valid for the newly logged in user.
        /// </remarks>
        protected override Task ClearModelData()
        {
            // A sentinel rather than zero, so that a stale id cannot point at a real project after
            // logout.
            ProjectId = -9999;

            // Note that we are setting this to null because the token is no longer valid.
            ValidationToken = null;

            return Task.CompletedTask;
        }

        #endregion

        #region Methods

        // Navigates back to the previous view.
        private async Task NavigateBackAsync()
        {
            // The token is cleared only after the pop completes; clearing it first would notify
            // the still-visible page.
            await NavigationHelper.PopAsync<IQuestionListPageViewModel>(Navigation);

            // This should be called so that the view knows to clear the WebView and do off-thread work
            // the next time the page is shown.
            ValidationToken = null;
        }

        // Loads the main data for this view. Should usually only be called once, unless the user
        // explicitly wants to reload the page and lose all of their data.
        private void LoadDataInternal()
        {
            // If this data has already been loaded don't do it again
            if (!ValidationToken.IsBlank())
                return;
            
            // Assigning here raises a property change, which is how the view learns the token is
            // ready; a blank token leaves the error showing.
            ValidationToken = UserData.ValidationToken;
            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;

            // Set whether or not the token was found, so the view leaves its loading state in both
            // cases.
            LoadCompleted = true;
        }

        // Reloads the main data for this view.
        private void RetryLoadDataInternal()
        {
            // Unlike the initial load, this skips the already-loaded check, so the token is
            // re-read and the change raised even when one is present.
            ValidationToken = UserData.ValidationToken;
            if (ValidationToken.IsBlank())
                ShowErrorMessage("Please check your connection or try again later.");
            else
                ShowErrorScreen = false;

            LoadCompleted = true;
        }

        #endregion

        #region Explicit Implementation of INavigatingViewModel

        /// <inheritdoc />
        /// <summary>
        ///     Gets a value indicating whether there is a blocking operation currently
        ///     being performed for this ViewModel
        /// </summary>
        bool INavigatingViewModel.IsBusy
        {
            // Forwards to the base IsBusy so both the interface and the class expose the same
            // state.
            get => IsBusy;
            set => IsBusy = value;
        }
        #endregion
    }
}

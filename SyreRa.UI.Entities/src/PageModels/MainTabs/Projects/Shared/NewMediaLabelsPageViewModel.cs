/*
 * Shows a project's active photo labels and sends the user to the photo list for a chosen label,
 * or to a web page for attaching photos. TransferredData supplies the project id and title that
 * every fetch and navigation uses, so it has to be set before Load or Retry runs. A load fetches
 * labels through the files service. If there are none, it goes straight to the photo list with
 * label -1. Otherwise it fills Labels and _allMediaLabels with the fetched labels plus a default
 * entry, and LabelSelected looks up the chosen entry there.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Projects.Shared;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Photos;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.Shared
{
    public class NewMediaLabelsPageViewModel : NavigatingViewModel, INewMediaLabelsPageViewModel, INavigatingViewModel
    {
        private IFilesService _filesService;

        private int _projectId;
        /// <summary>
        /// Filled only by a load that found at least one label, so it stays null until then.
        /// </summary>
        private System.Collections.Generic.List<SelectableItemDisplayModel> _allMediaLabels;

        public NewMediaLabelsPageViewModel(IFilesService filesService,
                                           IAnalyticsService analyticsService,
                                           IMessageDialogService dialogService,
                                           IUserDataHelper userDataHelper,
                                           INavigationHelper navigationHelper) : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _filesService = filesService;
            Load = BaseCommand.FromTask(() => LoadDataAsync());
            Retry = BaseCommand.FromTask(() => LoadDataAsync());
            NavigateToAttachPhotos = BaseCommand.FromTask(NavigateToAttachPhotoInWebview);
            // The command parameter is cast to int, so the view must bind the label's TypeId; a
            // parameter of any other type throws.
            LabelSelected = BaseCommand.FromTask<object>(async labelOid => await LabelSelectedAsync((int)labelOid));
            Labels = new ObservableRangeCollection<SelectableItemDisplayModel>();
        }

        public ICommand LabelSelected { get; set; }
        public ICommand NavigateToAttachPhotos { get; set; }

        public ObservableRangeCollection<SelectableItemDisplayModel> Labels { get; set; }

        /// <summary>
        /// Reloads only when the received data is the boolean true; any other data is ignored.
        /// </summary>
        public async override void ReceiveData<T>(object dataToReceive)
        {
            if (dataToReceive is bool lastPageRemoved && lastPageRemoved)
                await LoadDataAsync();
        }

        /// <summary>
        /// Accepts only a Tuple&lt;int, string&gt; of project id and title; for example (42,
        /// "Roof") sets _projectId to 42 and Title to "Roof". Other values leave both unchanged.
        /// </summary>
        public override object TransferredData { set { if (!(value is Tuple<int, string> incoming)) return; Title = incoming.Item2; _projectId = incoming.Item1; } }

        private async Task LoadDataAsync()
        {
            IsBusy = true;
            LoadCompleted = false;
            await LoadDataInternalAsync();
            IsBusy = false;
            LoadCompleted = true;
        }

        private async Task LoadDataInternalAsync()
        {
            try
            {
                IsBusy = true;
                LoadCompleted = false;
                var photoLabelsResponse = await _filesService.FetchActivePhotoLabels(_projectId);

                // With no labels there is nothing to choose, so the label list is skipped.
                if (!photoLabelsResponse.Labels.Any())
                {
                    // -1 is the same id given to the default entry appended below, so both paths
                    // hand the photo list the same default label.
                    var transferData = new Tuple<int, string, int, string>(_projectId, Title, -1, GetTranslation("DefaultLabelName"));
                    await NavigationHelper.NavigateAndRemovePreviousAsync<INewPhotosListPageViewModel>(Navigation, transferData);
                    return;
                }

                _allMediaLabels = photoLabelsResponse.Labels.Select(x => new SelectableItemDisplayModel { Description = x.Name, TypeId = x.LabelOId }).ToList();
                // The default entry goes last; fetched labels A (7) and B (9) give the list A, B,
                // default (-1).
                _allMediaLabels.Add(new SelectableItemDisplayModel { Description = GetTranslation("DefaultLabelName"), TypeId = -1 });

                // Clearing first makes a reload replace the shown labels rather than append to
                // them.
                Labels.Clear();
                Labels.AddRange(_allMediaLabels);
            }
            catch (Exception ex)
            {
                // The finally block still resets the busy and completed flags after an error.
                ErrorHappened(ex);
                ShowErrorMessage("Please check your connection or try again later.");
            }
            finally
            {
                IsBusy = false;
                LoadCompleted = true;
            }
        }

        private async Task LabelSelectedAsync(int labelOid)
        {
            // Selecting id 9 in the example list passes (42, "Roof", 9, "B") to the photo list.
            var selectedLabel = _allMediaLabels.First(l => l.TypeId == labelOid);
            var transferData = new Tuple<int, string, int, string>(_projectId, Title, labelOid, selectedLabel.Description);
            await NavigationHelper.NavigateAsync<INewPhotosListPageViewModel>(Navigation, transferData, false);
        }

        private async Task NavigateToAttachPhotoInWebview()
        {
            var lidString = string.Empty;

            // Invariant culture keeps the project id in plain digits, giving for example
            // projectOID=42.
            var childUrl = string.Format(System.Globalization.CultureInfo.InvariantCulture, "shared/uploadphoto.aspx?projectOID={0}&return={1}&lid={2}", _projectId, "nativephotos", lidString);
            // The whole inner mobile URL is URL-encoded, so its ? and & characters become part of
            // a single value appended to the web view base URI.
            var finalUrl = Core.Entities.Constants.ClientConstants.SyreRaContractorClientWebViewBaseUri.AbsoluteUri + WebUtility.UrlEncode(Core.Entities.Constants.ClientConstants.SyreRaBaseUri.AbsoluteUri + "mobile/" + childUrl);
            await NavigationHelper.NavigateAsync<IAttachPhotoPageViewModel>(Navigation, finalUrl, false);
        }

        bool INavigatingViewModel.IsBusy { get => IsBusy; set => IsBusy = value; }

        /// <summary>
        /// Clears only the title and the shown labels; _projectId and _allMediaLabels keep their
        /// values.
        /// </summary>
        protected override Task ClearModelData()
        {
            Title = string.Empty;
            Labels.Clear();
            return Task.CompletedTask;
        }
    }
}

/*
 * Holds the state behind a page that shows a file from a URL and lets the user share it. The full
 * constructor stores the URL and token and wires the ShareFile command to the share service.
 * ContentDisposition must be set before the command does anything, since sharing runs only when
 * both it and Url are non-null.
 */
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Platform;
using MvvmHelpers;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.DeadEnds
{
    public class FileDisplayWebViewPageViewModel : ObservableObject
    {
        private string _authenticationToken;
        private IShareFileService _shareFileService;
        private string _contentDisposition;

        /// <summary>
        /// With this constructor, ShareFile and the share service stay unset, so ShareFile is null.
        /// </summary>
        public FileDisplayWebViewPageViewModel()
        {
        }

        public FileDisplayWebViewPageViewModel(IShareFileService shareFileService, string url, string validationToken, bool shouldParseFileName = false)
        {
            Url = url;
            ValidationToken = validationToken;

            ShareFile = BaseCommand.FromTask(ExecuteShareFileAsync, null);

            _shareFileService = shareFileService;
        }

        #region Properties

        public string Url { get; set; }

        public string ValidationToken
        {
            get => _authenticationToken;
            // Raises change notification so a bound view picks up a new token.
            set { _authenticationToken = value; OnPropertyChanged(); }
        }

        public string ContentDisposition
        {
            get => _contentDisposition;
            set { _contentDisposition = value; OnPropertyChanged(); }
        }

        #endregion Properties

        #region Commands

        public ICommand ShareFile { get; }

        private async Task ShareFileAsync()
        {
            try
            {
                // If either value is null, the command finishes without sharing; any exception
                // thrown in this block is caught and dropped.
                if (ContentDisposition != null && Url != null)
                {
                    _shareFileService.ShareFileAsync(ContentDisposition, Url, false).ConfigureAwait(false);

                    await Task.CompletedTask;
                }
            }
            catch (Exception) { }
        }

        #endregion Commands

        /// <summary>
        /// Gives BaseCommand.FromTask a Task-returning delegate for the private share logic.
        /// </summary>
        private async Task ExecuteShareFileAsync() => await ShareFileAsync();
    }
}

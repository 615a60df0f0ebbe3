/*
 * Describes a media uploader page: the chosen files, a description, selected labels, and share
 * settings for clients and partners. It has commands to add or remove media, add labels and
 * upload.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Responses.Comments;
using MvvmHelpers;
using System.Collections.Generic;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared
{
    public interface IMediaUploaderPageViewModel : INavigatingViewModel
    {
        string PageTitle { get; set; }
        string MediaButtonText { get; set; }
        /// <summary>
        /// MediaDisplayList is a plain List of core FileAttachment objects, so adding to it raises
        /// no collection change; a bound view updates only if the implementation replaces the list
        /// and raises a property change.
        /// </summary>
        List<FileAttachment> MediaDisplayList { get; set; }

        ICommand RemoveMedia { get; }
        ICommand AddMedia { get; }
        ICommand AddLabels { get; }

        string MediaDescription { get; set; }

        bool IsShareSettingsVisibleToClient { get; set; }
        bool IsShareSettingsEnabledToClient { get; set; }
        bool IsShareSettingsNotAvailableToClient { get; set; }
        bool IsShareSettingsVisibleToPartner { get; set; }
        bool IsShareSettingsEnabledToPartner { get; set; }
        bool IsShareSettingsNotAvailableToPartner { get; set; }
        bool IsShareSettingsAvailableToClientAndPartner { get; set; }
        ObservableRangeCollection<SelectableItemDisplayModel> SelectedLabels { get; set; }

        ICommand UploadMedia { get; }
    }
}

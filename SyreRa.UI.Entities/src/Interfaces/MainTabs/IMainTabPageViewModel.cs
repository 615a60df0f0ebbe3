/*
 * Describes the main tab host: tab names, a default tab position with a command to update it, a
 * flag for a single-project client together with that project's info, and a list of extra items.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Projects;
using MvvmHelpers;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.Interfaces.MainTabs
{
    public interface IMainTabPageViewModel : INavigatingViewModel
    {
        int DefaultPosition { get; }
        ProjectBasicInfo SingleProjectInfo { get; }
        ObservableRangeCollection<string> TabPageNames { get; }
        ICommand UpdateDefaultPosition { get; }

        bool IsASingleProjectClient { get; }
        List<string> MoreItems { get; }
    }
}

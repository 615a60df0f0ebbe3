/*
 * Exposes a settable ProjectId, a get-only QuestionListPageUrl and ValidationToken, and the
 * commands NavigateBack and RetryLoadData. RetryLoadData is settable, so it can be replaced after
 * construction.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Questions
{
    public interface IQuestionListPageViewModel : INavigatingViewModel
    {
        ICommand NavigateBack { get; }
        int ProjectId { get; set; }
        string QuestionListPageUrl { get; }
        ICommand RetryLoadData { get; set; }
        string ValidationToken { get; }
    }
}

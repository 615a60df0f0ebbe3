/*
 * Milestone row state built on the MvvmHelpers ObservableObject, whose OnPropertyChanged each
 * setter calls after storing the value. Every assignment notifies, even when the value is
 * unchanged.
 */
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Projects
{
    public class ProjectMilestoneDisplayModel : ObservableObject
    {
        private string _percentLiteral;
        private string _finishDate;
        private string _name;
        private double _percentComplete;
        private bool _isFullProgressSectionVisiblie;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// PercentLiteral and PercentComplete are stored separately; setting one never updates the
        /// other, so callers must keep the text and the number consistent themselves.
        /// </summary>
        public string PercentLiteral
        {
            get => _percentLiteral;
            set
            {
                _percentLiteral = value;
                OnPropertyChanged(nameof(PercentLiteral));
            }
        }

        public double PercentComplete
        {
            get => _percentComplete;
            set
            {
                _percentComplete = value;
                OnPropertyChanged(nameof(PercentComplete));
            }
        }

        /// <summary>
        /// FinishDate is held as already-formatted text, so any date formatting happens before
        /// assignment.
        /// </summary>
        public string FinishDate
        {
            get => _finishDate;
            set
            {
                _finishDate = value;
                OnPropertyChanged(nameof(FinishDate));
            }
        }
        public bool IsFullProgressSectionVisible
        {
            get => _isFullProgressSectionVisiblie;
            set
            {
                _isFullProgressSectionVisiblie = value;
                OnPropertyChanged(nameof(IsFullProgressSectionVisible));
            }
        }
    }
}

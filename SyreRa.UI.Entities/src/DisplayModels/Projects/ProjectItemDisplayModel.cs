/*
 * Holds one project's list-row data and notifies bound views through INotifyPropertyChanged. Every
 * setter stores its value and then raises PropertyChanged with its own property name, so a view
 * sees each assignment, including one that writes an unchanged value again. The three counters are
 * independent integers; nothing here derives one from another or from the project id.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyreRa.UI.Entities.DisplayModels.Projects
{
    public class ProjectItemDisplayModel : INotifyPropertyChanged
    {
        private string _addressLine1;
        private string _imageUrl;
        private bool _isBlankPlaceHolder;
        private int _projectId;
        private string _projectName;
        private int _totalApprovalsCount;
        private int _totalOverdueCount;
        private int _totalUpdateCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public string AddressLine1
        {
            get => _addressLine1;
            // Assign first, then notify, so a handler that reads AddressLine1 already sees the new
            // value.
            set
            {
                _addressLine1 = value;
                OnPropertyChanged(nameof(AddressLine1));
            }
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        /// <summary>
        /// Stored as a plain flag; no other property here reads or changes it.
        /// </summary>
        public bool IsBlankPlaceholder
        {
            get => _isBlankPlaceHolder;
            set
            {
                _isBlankPlaceHolder = value;
                OnPropertyChanged(nameof(IsBlankPlaceholder));
            }
        }

        public int ProjectId
        {
            get => _projectId;
            set
            {
                _projectId = value;
                OnPropertyChanged(nameof(ProjectId));
            }
        }
        public string ProjectName
        {
            get => _projectName;
            set
            {
                _projectName = value;
                OnPropertyChanged(nameof(ProjectName));
            }
        }

        public int TotalApprovalsCount
        {
            get => _totalApprovalsCount;
            set
            {
                _totalApprovalsCount = value;
                OnPropertyChanged(nameof(TotalApprovalsCount));
            }
        }

        public int TotalOverdueCount
        {
            get => _totalOverdueCount;
            set
            {
                _totalOverdueCount = value;
                OnPropertyChanged(nameof(TotalOverdueCount));
            }
        }

        public int TotalUpdateCount
        {
            get => _totalUpdateCount;
            set
            {
                _totalUpdateCount = value;
                OnPropertyChanged(nameof(TotalUpdateCount));
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the given name; with no subscribers the null-conditional call
        /// does nothing. The setters pass nameof explicitly, so the CallerMemberName default is not
        /// relied on; a subclass may override this to react to every change.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

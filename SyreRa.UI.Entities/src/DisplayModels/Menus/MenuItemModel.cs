/*
 * Menu entry model that implements INotifyPropertyChanged itself rather than inheriting
 * ObservableObject; each setter stores its value and then raises PropertyChanged under its own
 * name, on every assignment whether or not the value changed.
 */
using SyreRa.Core.Entities.Enums;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyreRa.UI.Entities.DisplayModels.Menus
{
    public class MenuItemModel : INotifyPropertyChanged
    {

        #region Public Members

        /// <summary>
        /// These fields sit under the Public Members region but are private, since no access
        /// modifier is given.
        /// </summary>
        string _iconUrl;
        MenuItemType _menuItemType;
        string _name;
        int _overDueCount;
        int _upcomingCount;
        string _webAppUrl;

        public string IconUrl
        {
            get => _iconUrl;
            set
            {
                _iconUrl = value;
                OnPropertyChanged();
            }
        }

        public MenuItemType MenuItemType
        {
            get => _menuItemType;
            set
            {
                _menuItemType = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Counts are stored exactly as assigned; no range check is applied here.
        /// </summary>
        public int OverDueCount
        {
            get => _overDueCount;
            set
            {
                _overDueCount = value;
                OnPropertyChanged();
            }
        }

        public int UpcomingCount
        {
            get => _upcomingCount;
            set
            {
                _upcomingCount = value;
                OnPropertyChanged();
            }
        }

        public string WebAppUrl
        {
            get => _webAppUrl;
            set
            {
                _webAppUrl = value;
                OnPropertyChanged();
            }
        }

        #endregion Public Members

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters pass nothing; the
        /// null-conditional invoke does nothing when no handler is subscribed, and being protected
        /// virtual lets a subclass override how notifications are raised.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion Events

    }
}

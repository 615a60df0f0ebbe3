/*
 * Raises HandleBindingChanged each time this card's binding context changes, so subclasses can
 * reload their content by overriding that hook.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    [XamlCompilation (XamlCompilationOptions.Skip)]
    public partial class ContentViewCard : ContentView
    {
        #region Private Variables

        #endregion

        #region Public Properties
        
        #endregion

        #region HandlePropertyChanged

        /// <summary>
        /// When the binding context is set, call method to load the Card.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The base call runs first, so the normal property-change handling happens before the
            // hook.
            base.OnPropertyChanged(propertyName);

            if (propertyName == "BindingContext")
            {
                HandleBindingChanged();
            }
        }

        /// <summary>
        /// Empty by default; overrides run after every binding context change, including when it is
        /// set to null.
        /// </summary>
        protected virtual void HandleBindingChanged()
        {
        }

        #endregion HandlePropertyChanged
    }
}

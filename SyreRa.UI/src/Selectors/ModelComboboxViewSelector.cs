using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    /// <summary>
    /// A view that shows its model through a template: each time the binding context changes, the
    /// content is built again from ItemTemplate (a DataTemplateSelector picks by the model) and
    /// bound to the model. With no template or no model the view is empty.
    /// </summary>
    public class ModelComboboxViewSelector : ContentView
    {
        /// <summary>
        /// The template the content is built from.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(ModelComboboxViewSelector),
            propertyChanged: (bindable, oldValue, newValue) => ((ModelComboboxViewSelector)bindable).BuildContent());

        /// <summary>
        /// Gets or sets the template the content is built from.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BuildContent();
        }

        private void BuildContent()
        {
            var template = ItemTemplate;

            if (template is DataTemplateSelector selector)
                template = BindingContext == null ? null : selector.SelectTemplate(BindingContext, this);

            if (template == null || BindingContext == null)
            {
                Content = null;
                return;
            }

            var view = template.CreateContent() as View;

            if (view != null)
                view.BindingContext = BindingContext;

            Content = view;
        }
    }
}

namespace SyreRa.UI {
    using System;
    using System.Xml.Serialization;
    using SyreRa.Components.Buttons;
    using FFImageLoading.Svg.Forms;
    using SyreRa.Core.Entities.Resources;
    using SyreRa.UI.ContentViews;
    using SyreRa.Components.MarkupExtensions;
    using SyreRa.Components.Resources;
    using SyreRa.UI.Converters;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class App : global::Xamarin.Forms.Application {
        
        private sealed partial class r {
            
            internal object LoadDataTemplate() {
                
                global::Xamarin.Forms.StackLayout l2;
                global::Xamarin.Forms.Image l3;
                global::Xamarin.Forms.Label l6;
                
                l2 = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Internals.NameScope l2ns = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(l2, l2ns);
                l2.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                l2.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                l3 = new global::Xamarin.Forms.Image();
                l3.SetValue(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("BigSearch.png"));
                l3.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                l3.SetValue(global::Xamarin.Forms.Image.AspectProperty, global::Xamarin.Forms.Aspect.AspectFit);
                l3.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (global::System.Double)66d);
                l3.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (global::System.Double)68d);
                l3.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0d, 0d, 0d, 30d));
                l2.Children.Add(l3);
                l6 = new global::Xamarin.Forms.Label();
                l6.SetValue(global::Xamarin.Forms.Label.TextProperty, "No results found!");
                l6.Style = (global::Xamarin.Forms.Style)FindStaticResource(parentValues, "Typo12");
                l2.Children.Add(l6);
                return l2;
            }
            
            private static object FindStaticResource(object[] parents, string key) {
                object value;
                if (parents != null) {
                    foreach (var parent in parents) {
                        if (parent is global::Xamarin.Forms.ResourceDictionary dictionary && dictionary.TryGetValue(key, out value))
                            return value;
                        if (parent is global::Xamarin.Forms.VisualElement element && element.Resources.TryGetValue(key, out value))
                            return value;
                        if (parent is global::Xamarin.Forms.Application application && application.Resources.TryGetValue(key, out value))
                            return value;
                    }
                }
                return global::Xamarin.Forms.Application.Current.Resources[key];
            }
        }
        
        private sealed class u {
            
            internal object[] parentValues;
            
            internal App root;
            
            public u() {
            }
            
            internal object LoadDataTemplate() {
                
                global::Xamarin.Forms.Grid l12;
                
                l12 = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.Internals.NameScope l12ns = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(l12, l12ns);
                return l12;
            }
        }
        
        private sealed partial class v {
            
            internal object[] parentValues;
            
            internal App root;
            
            public v() {
            }
        }
    }
}

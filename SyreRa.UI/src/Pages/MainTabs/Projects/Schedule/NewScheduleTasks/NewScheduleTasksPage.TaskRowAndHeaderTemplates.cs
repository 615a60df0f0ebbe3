#pragma warning disable XFOBS0001

using System.Linq;
using SyreRa.Components.RowDisplays;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks {
    
    
    public partial class NewScheduleTasksPage : SyreRa.UI.Pages.BaseAppPage<SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks.INewScheduleTasksPageViewModel> {
        private sealed partial class dp {
            
            internal object LoadDataTemplate() {
                var grid = new Grid();
                NameScope.SetNameScope(grid, new NameScope());
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                var rowDisplay = new DefaultThreeRowDisplay();
                Grid.SetRow(rowDisplay, 0);
                rowDisplay.BackgroundColor = (Color)FindResource("PrimaryWhite", rowDisplay, grid);
                rowDisplay.SetBinding(DefaultThreeRowDisplay.FirstLabelTextProperty, "FirstLabelText");
                rowDisplay.SetBinding(DefaultThreeRowDisplay.SecondLabelTextProperty, "SecondLabelText");
                rowDisplay.SetBinding(DefaultThreeRowDisplay.ThirdLabelTextProperty, "ThirdLabelText");
                rowDisplay.SetValue(DefaultThreeRowDisplay.FirstLabelTextDecorationsProperty, TextDecorations.Strikethrough);
                rowDisplay.SetValue(DefaultThreeRowDisplay.SecondLabelTextDecorationsProperty, TextDecorations.Strikethrough);
                rowDisplay.SetValue(DefaultThreeRowDisplay.ThirdLabelTextDecorationsProperty, TextDecorations.Strikethrough);
                rowDisplay.SetBinding(DefaultThreeRowDisplay.ChevronTextProperty, "ChevronText");
                rowDisplay.SetValue(DefaultThreeRowDisplay.ChevronVerticalOptionsProperty, LayoutOptions.Start);
                rowDisplay.SetValue(DefaultThreeRowDisplay.ShowChevronProperty, false);
                rowDisplay.SetBinding(Element.AutomationIdProperty, "ItemId");
                rowDisplay.SetBinding(DefaultThreeRowDisplay.CommandProperty,
                    new Binding("Model.NavigateToScheduleTaskDetails", source: FindByName("NewScheduledTasksContentPage", rowDisplay, grid)));
                rowDisplay.SetBinding(DefaultThreeRowDisplay.CommandParameterProperty, "ItemId");
                grid.Children.Add(rowDisplay);

                var separator = new BoxView();
                Grid.SetRow(separator, 1);
                separator.HeightRequest = 1d;
                separator.BackgroundColor = (Color)FindResource("Color26", separator, grid);
                grid.Children.Add(separator);

                return grid;
            }

            private object FindResource(string key, params object[] targets) {
                foreach (var target in targets.Concat(parentValues)) {
                    if (target is IResourcesProvider provider && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out var value))
                        return value;
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                return null;
            }

            private object FindByName(string name, params object[] targets) {
                foreach (var target in targets.Concat(parentValues)) {
                    if (target is BindableObject bindable) {
                        var found = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }
        }
        
        private sealed class dq {
            
            internal object[] parentValues;
            
            internal NewScheduleTasksPage root;
            
            public dq() {
            }
            
            internal object LoadDataTemplate() {
                var headerDisplay = new DefaultOneRowHeaderDisplay();
                NameScope.SetNameScope(headerDisplay, new NameScope());
                headerDisplay.SetBinding(DefaultOneRowHeaderDisplay.HeaderTextProperty, "Key");
                return headerDisplay;
            }
        }
    }
}
#pragma warning restore XFOBS0001

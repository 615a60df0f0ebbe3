/*
 * A ContentView that holds a tap command and a long-press command, each with its own parameter, as
 * two-way bindable properties. Nothing in this class invokes the commands, so they only take
 * effect where other code reads and executes them.
 */
using System.Windows.Input;

using Xamarin.Forms;

namespace SyreRa.Components.MultiGesture
{
    public class MultiGestureView : ContentView
    {
        /// <summary>
        /// All four properties default to null, so either command may be absent when a gesture is
        /// handled.
        /// </summary>
        public static readonly BindableProperty LongPressCommandParameterProperty = BindableProperty.Create(nameof(LongPressCommandParameter), typeof(object), typeof(MultiGestureView), null, BindingMode.TwoWay);
        public static readonly BindableProperty LongPressCommandProperty = BindableProperty.Create(nameof(LongPressCommand), typeof(ICommand), typeof(MultiGestureView), null, BindingMode.TwoWay);
        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.Create(nameof(TapCommandParameter), typeof(object), typeof(MultiGestureView), null, BindingMode.TwoWay);
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(MultiGestureView), null, BindingMode.TwoWay);

        /// <summary>
        /// This is typed as ICommand, so any bound command is cast on read.
        /// </summary>
        public ICommand LongPressCommand
        {
            get => (ICommand)GetValue(LongPressCommandProperty);
            set => SetValue(LongPressCommandProperty, value);
        }

        /// <summary>
        /// This is typed object, so a parameter of any type can be bound alongside
        /// LongPressCommand.
        /// </summary>
        public object LongPressCommandParameter
        {
            get => GetValue(LongPressCommandParameterProperty);
            set => SetValue(LongPressCommandParameterProperty, value);
        }

        /// <summary>
        /// This is stored separately from LongPressCommand, so a tap and a long press can run
        /// different commands.
        /// </summary>
        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        /// <summary>
        /// This is kept apart from LongPressCommandParameter, so each gesture can pass its own
        /// value.
        /// </summary>
        public object TapCommandParameter
        {
            get => GetValue(TapCommandParameterProperty);
            set => SetValue(TapCommandParameterProperty, value);
        }
    }
}

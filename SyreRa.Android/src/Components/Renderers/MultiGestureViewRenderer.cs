using System;
using Android.Content;
using SyreRa.Components.Android.Renderers;
using SyreRa.Components.MultiGesture;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MultiGestureView), typeof(MultiGestureViewRenderer))]

namespace SyreRa.Components.Android.Renderers
{
    /// <summary>
    /// Gives a <see cref="MultiGestureView"/> its gestures: a tap on its native view runs
    /// TapCommand and a long press runs LongPressCommand, each with its parameter and only when
    /// the command can execute.
    /// </summary>
    public class MultiGestureViewRenderer : VisualElementRenderer<MultiGestureView>
    {
        public MultiGestureViewRenderer(Context context) : base(context)
        {
            Click += OnClick;
            LongClick += OnLongClick;
        }

        private void OnClick(object sender, EventArgs e)
        {
            Run(Element?.TapCommand, Element?.TapCommandParameter);
        }

        private void OnLongClick(object sender, LongClickEventArgs e)
        {
            // An unbound long press is left to the views below, as an unhandled press.
            e.Handled = Run(Element?.LongPressCommand, Element?.LongPressCommandParameter);
        }

        private static bool Run(System.Windows.Input.ICommand command, object parameter)
        {
            if (command == null || !command.CanExecute(parameter))
            {
                return false;
            }

            command.Execute(parameter);
            return true;
        }
    }
}

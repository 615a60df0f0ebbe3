/*
 * Extends DatePicker with a nullable date and a placeholder. While NullableDate is null, Format is
 * swapped for the PlaceHolder text so that text shows instead of a date. Once a date is set, the
 * saved OriginalFormat is put back. OnPropertyChanged keeps Date and NullableDate in step in both
 * directions, and UpdateDate is the one place that picks between the two formats.
 */
using System;
using Xamarin.Forms;

namespace SyreRa.Components.DataEntry
{
    public class BorderlessDatePicker : DatePicker
    {
        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(
        propertyName: nameof(NullableDate),
        returnType: typeof(DateTime?),
        declaringType: typeof(BorderlessDatePicker),
        defaultValue: default(DateTime?),
        defaultBindingMode: BindingMode.TwoWay
        );

        public static readonly BindableProperty PlaceHolderProperty = BindableProperty.Create(
        propertyName: nameof(PlaceHolder),
        returnType: typeof(string),
        declaringType: typeof(BorderlessDatePicker),
        defaultValue: default(string),
        defaultBindingMode: BindingMode.OneWay
        );

        /// <summary>
        /// Date format to restore when a date is present. It is captured in OnBindingContextChanged
        /// and stays null until then; while it is null, UpdateDate leaves Format unchanged when a
        /// date exists.
        /// </summary>
        public string OriginalFormat;
        public BorderlessDatePicker()
        {
            // Initial format; OnBindingContextChanged saves it as OriginalFormat unless it has
            // been replaced by the placeholder.
            Format = "MMM,dd yyyy";
        }

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set
            {
                SetValue(NullableDateProperty, value);
                UpdateDate();
            }
        }

        public string PlaceHolder
        {
            get => (string)GetValue(PlaceHolderProperty);
            set => SetValue(PlaceHolderProperty, value);
        }

        /// <summary>
        /// Raised only through FireParentTapped, which lets outside code signal a tap on this
        /// picker.
        /// </summary>
        public event EventHandler ParentTapped;
        public void FireParentTapped()
        {
            ParentTapped?.Invoke(this, EventArgs.Empty);
        }
        public void AssignValue()
        {
            NullableDate = Date;
            UpdateDate();
        }

        public void CleanDate()
        {
            NullableDate = null;
            UpdateDate();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext != null)
            {
                // Capture the format only if none is saved yet or Format is not currently the
                // placeholder, so the placeholder string is not saved as the date format.
                if (OriginalFormat == null || Format != PlaceHolder)
                    OriginalFormat = Format;
                UpdateDate();
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // A Date change copies the date into NullableDate. So does losing focus while Date
            // equals today's date, compared as short date strings, which covers accepting a date
            // that left Date unchanged.
            if(propertyName == DateProperty.PropertyName ||
                (propertyName == IsFocusedProperty.PropertyName && !IsFocused && Date.ToString("d") == DateTime.Now.ToString("d")))
                AssignValue();

            // Bindings set NullableDate through SetValue and skip the property setter, so a value
            // arriving here is mirrored into Date, and a null value restores the placeholder.
            if (propertyName == NullableDateProperty.PropertyName && NullableDate.HasValue)
            {
                Date = NullableDate.Value;

                if (Date.ToString(OriginalFormat) == DateTime.Now.ToString(OriginalFormat))
                {
                    UpdateDate();
                }
            }
            else if (propertyName == NullableDateProperty.PropertyName)
                UpdateDate();
        }

        private void UpdateDate()
        {
            if (NullableDate.HasValue)
            {
                if (OriginalFormat != null)
                    Format = OriginalFormat;
            }
            else
                Format = PlaceHolder;
        }
    }
}

namespace SyreRa.Components.CheckBox
{
    /// <summary>
    /// Design enumeration of the design of the CheckBox, this controls appearance
    /// in the unchecked state.
    /// </summary>
    public enum Design
    {
        /// <summary>
        /// The default design both iOS & Android bear across the checkbox, this design means that
        /// the checkbox must be pointed out and forcefully checked before putting the checkbox
        /// into the checked state.
        /// </summary>
        Unified,
        /// <summary>
        /// This design indicates to the CheckBox that it should apply the native design of the
        /// platform in which the control is rendered on.
        ///
        /// When iOS the CheckBox will appear in the default Switch style UISwitch in iOS with the
        /// CheckBox.BackgroundColor applied to the offState background and CheckBox.FillColor applied
        /// to the offState knob.
        ///
        /// When Android the CheckBox will appear in the default Switch style SwitchCompat in Android
        /// with the CheckBox.BackgroundColor applied to the offState background and CheckBox.FillColor
        /// applied to the offState knob.
        ///
        /// Both native platform renderers apply the CheckBox.CheckColor property to the checked state.
        /// </summary>
        Native
    }
}

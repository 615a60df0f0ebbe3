namespace SyreRa.UI.Entities.Constants
{
    /// <summary>
    /// Default values to display on Projects page for ProjectGroup.
    /// </summary>
    public static partial class PresentationConstants
    {
        /// <summary>
        /// Default values to display on Projects page for ProjectGroup.
        /// </summary>
        public static class ProjectGroupDefaultValues
        {
            /// <summary>
            /// This value is displayed in ProjectGroup Picker when value is not selected.
            /// </summary>
            public const string None = nameof(None);

            /// <summary>
            /// This value is displayed in ProjectGroup Picker to show all project groups.
            /// </summary>
            public const string All = nameof(All);
        }
    }
}

namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Codes the server puts in OperationResult.ValidationErrorList when a schedule predecessor
    /// update is refused.
    /// </summary>
    public enum ValidationError
    {
        /// <summary>
        /// The project's schedule could not be found or opened.
        /// </summary>
        ScheduleNotAvailable = -3
    }
}

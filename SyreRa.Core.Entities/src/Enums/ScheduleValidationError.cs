namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// Codes the server puts in OperationResult.ValidationErrorList when a schedule task update is
    /// refused.
    /// </summary>
    public enum ScheduleValidationError
    {
        /// <summary>
        /// Someone else saved the task since it was read.
        /// </summary>
        TaskAlreadyUpdated = -1,

        /// <summary>
        /// The change moved dependent tasks; the schedule needs reloading.
        /// </summary>
        ErrorDependent = -2
    }
}

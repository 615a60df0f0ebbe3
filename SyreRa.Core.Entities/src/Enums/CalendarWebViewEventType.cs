namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// This enum will contain the types of events that will trigger calls from legacy calendar javascript content.
    /// </summary>
    public enum CalendarWebViewEventType
    {
        /// <summary>
        /// This event is triggered as soon as the <c>PageDebug</c> function in the JavaScript portion of the code is called.
        /// </summary>
        InitialLoadCompleted = 0,

        /// <summary>
        /// This event is triggered as soon as the <c>PageDebug</c> function in the JavaScript portion of the code is called.
        /// </summary>
        PublishStarted = 1,

        /// <summary>
        /// This event is triggered as soon as the <c>PageDebug</c> function in the JavaScript portion of the code is called.
        /// </summary>
        PublishCompleted = 2,

        /// <summary>
        /// This event is triggered as when the task summary window needs to be loaded.
        /// </summary>
        NavigateToTaskDetails = 3
    }
}

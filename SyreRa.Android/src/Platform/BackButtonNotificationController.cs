/*
 * Gives shared UI code a back-button callback and a flag to store, and passes each back press to
 * async subscribers by awaiting the task they return.
 */
using SyreRa.UI.Entities.Interfaces.Platform;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreRa.Android.Platform
{
    public class BackButtonNotificationController : IBackButtonNotificationController
    {
        public System.Action NavigateBack { get; set; }

        public bool CanNotify { get; set; }

        public event Func<CancellationToken, Task> BackButtonPressedEvent;

        public async Task NotifyBackButtonPressed(CancellationToken ct)
        {
            if (BackButtonPressedEvent != null)
            {
                // If several handlers subscribe, all of them run, but only the task of the last
                // one is awaited.
                await BackButtonPressedEvent.Invoke(ct);
            }
        }
    }
}

/*
 * Declares a back-button contract: an async event that takes a CancellationToken, a settable
 * CanNotify flag and NavigateBack action, and an async notify method.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Interfaces.Platform
{
    public interface IBackButtonNotificationController
    {
        event Func<CancellationToken, Task> BackButtonPressedEvent;
        bool CanNotify { get; set; }
        Action NavigateBack { get; set; }
        Task NotifyBackButtonPressed(CancellationToken ct);
    }
}

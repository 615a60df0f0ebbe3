/*
 * System.EventArgs subclass whose only payload is a settable Exception.
 */
using System;

namespace SyreRa.UI.Entities.EventArgs.Platform
{
    public class FilePickerCancelledEventArgs : System.EventArgs
    {
        public Exception Exception { get; set; }
    }
}

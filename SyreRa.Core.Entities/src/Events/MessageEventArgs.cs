/*
 * Event arguments that carry one message string, set through the constructor or later through the
 * settable Message property.
 */
using System;

namespace SyreRa.Core.Entities.Events
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message)
        {
            Message = message;
        }

        public MessageEventArgs()
        {
        }

        public string Message { get; set; }
    }
}

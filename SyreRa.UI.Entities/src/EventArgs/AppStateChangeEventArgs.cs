/*
 * Carries one AppState value; unlike the platform arguments, it is not derived from
 * System.EventArgs.
 */
using SyreRa.UI.Entities.Enums;

namespace SyreRa.UI.Entities.EventArgs
{
    public class AppStateChangeEventArgs 
    {
        public AppState AppState { get; set; }
        
    }
}

/*
 * Shows long or short toast messages; the long form takes an optional delay that defaults to 0.
 */
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Interfaces
{
    public interface IToastHelper
    {
        Task DisplayLongAlert(string message, double delay = 0);

        Task DisplayShortAlert(string message);
    }
}

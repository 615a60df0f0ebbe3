/*
 * Adds a launcher shortcut built from an image URL, a label and a link URL.
 */
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Interfaces.Platform
{
    public interface ILauncherShortcut
    {
        Task AddShortcut(string imageUrl, string label, string linkUrl);
    }
}

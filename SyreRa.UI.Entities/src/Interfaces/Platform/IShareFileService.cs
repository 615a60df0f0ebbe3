/*
 * Shares a file given a content-disposition string and a URL; parsing the file name is opt-in and
 * off by default.
 */
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Interfaces.Platform
{
    public interface IShareFileService
    {
        Task ShareFileAsync(string contentDisposition, string url, bool shouldParseFileName = false);
    }
}

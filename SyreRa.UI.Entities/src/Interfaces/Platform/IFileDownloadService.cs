/*
 * Starts downloading a URL under a file name; mimeType defaults to empty and isFromWebView to
 * false.
 */
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.Interfaces.Platform
{
    public interface IFileDownloadService
    {
        Task StartFileDownloadAsync(string url, string fileName, string mimeType = "", bool isFromWebView = false);
    }
}

/*
 * Extends the shared media helper contract with a method through which Android activity results
 * are handed to the media service.
 */
using Android.App;
using Android.Content;
using SyreRa.UI.Entities.Interfaces.Platform;

namespace SyreRa.Android.Interfaces
{
    public interface IMediaServiceAndroid : IMediaServiceHelper
    {
        void HandleResult(int requestCode, Result resultCode, Intent data);
    }
}

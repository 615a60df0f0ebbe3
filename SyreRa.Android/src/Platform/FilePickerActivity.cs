using System;
using Android.App;
using Android.Content;
using Android.OS;
using SyreRa.UI.Entities.EventArgs.Platform;

namespace SyreRa.Android.Platform
{
    /// <summary>
    /// Opens the system's file picker and hands the chosen file to <see cref="FilePicked"/>, or
    /// reports a cancel or a failure through <see cref="FilePickCancelled"/>. It closes itself
    /// either way.
    /// </summary>
    [Activity]
    public class FilePickerActivity : Activity
    {
        /// <summary>
        /// The extra holding the MIME types the picker may offer (string[]); none means any type.
        /// </summary>
        private const string ExtraAllowedTypes = "EXTRA_ALLOWED_TYPES";

        private const int PickFileRequestCode = 1;

        /// <summary>
        /// Raised with the chosen file's name, path (or content URI) and extension.
        /// </summary>
        public static event EventHandler<FilePickerEventArgs> FilePicked;

        /// <summary>
        /// Raised when the user backs out of the picker (no exception) or the pick fails (with it).
        /// </summary>
        public static event EventHandler<FilePickerCancelledEventArgs> FilePickCancelled;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var pickIntent = new Intent(Intent.ActionGetContent);
            pickIntent.SetType("*/*");
            var allowedTypes = Intent?.GetStringArrayExtra(ExtraAllowedTypes);
            if (allowedTypes != null && allowedTypes.Length > 0)
            {
                pickIntent.PutExtra(Intent.ExtraMimeTypes, allowedTypes);
            }

            try
            {
                StartActivityForResult(Intent.CreateChooser(pickIntent, "Select file"), PickFileRequestCode);
            }
            catch (Exception exception)
            {
                OnFilePickCancelled(exception);
                Finish();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (resultCode != Result.Ok || data?.Data == null)
                {
                    OnFilePickCancelled(null);
                    return;
                }

                var fileName = IOUtil.GetFileName(data.Data);
                var fileExtension = System.IO.Path.GetExtension(fileName).TrimStart('.');
                FilePicked?.Invoke(this, new FilePickerEventArgs(fileName, IOUtil.GetPath(data.Data), fileExtension));
            }
            catch (Exception exception)
            {
                OnFilePickCancelled(exception);
            }
            finally
            {
                Finish();
            }
        }

        private void OnFilePickCancelled(Exception exception)
        {
            FilePickCancelled?.Invoke(this, new FilePickerCancelledEventArgs { Exception = exception });
        }
    }
}

/*
 * Connects Android media pickers to shared code. It takes camera photos through the Media plugin,
 * picks gallery images in two steps, and picks files through a separate picker activity. For
 * gallery images, OpenGalleryAsync starts the chooser, and HandleResult must be given the activity
 * result before FinishedPickingImages fires with the bytes. For files, FilePickerActivity's static
 * events are turned into a task through one shared TaskCompletionSource.
 */
using Android.App;
using Android.Content;
using Android.Net;
using SyreRa.Android.Interfaces;
using SyreRa.UI.Entities.EventArgs.Platform;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces.Platform;
using SyreRa.UI.Entities.Platform;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Android.App.Application;
using Uri = Android.Net.Uri;

namespace SyreRa.Android.Platform
{
    public class MediaServiceHelper : IMediaServiceAndroid, IMediaServiceHelper
    {
        private int _requestId;
        /// <summary>
        /// Holds the completion source of the pick in progress. The handlers swap it to null, so
        /// only one of them completes it.
        /// </summary>
        private TaskCompletionSource<FileData> _completionSource;

        public event EventHandler<List<byte[]>> FinishedPickingImages;

        public async Task<byte[]> TakePhotoAsync()
        {
            try
            {
                var media = CrossMedia.Current;
                // Photos are not saved to the album and are capped at 1200 pixels in width and
                // height.
                var photo = await media.TakePhotoAsync(new StoreCameraMediaOptions { SaveToAlbum = false, MaxWidthHeight = 1200 });
                // A cancelled capture gives a null photo and therefore a null result, and any
                // exception also returns null.
                return photo?.GetStream()?.GetBytes();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task OpenGalleryAsync(int maxImageCount = 1)
        {
            var intent = new Intent(Intent.ActionPick);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            // This replaces the Pick action set in the constructor, so the chooser is built for
            // GetContent with the image type and the multi-select extra.
            intent.SetAction(Intent.ActionGetContent);
            ((MainActivity)Xamarin.Essentials.Platform.CurrentActivity).StartActivityForResult(Intent.CreateChooser(intent, "Select photo"), 4);
            // The method returns once the chooser starts; the images arrive later through
            // HandleResult, under request code 4.
            await Task.CompletedTask;
        }

        public void HandleResult(int requestCode, Result resultCode, Intent data)
        {
            List<byte[]> images = new List<byte[]>();

            // A cancelled or failed pick still raises the event, with an empty list.
            if (resultCode != Result.Ok)
            {
                FinishedPickingImages?.Invoke(this, images);
                return;
            }
            // From here on, every early return leaves the event unraised. This includes any
            // selected image that cannot be read, which also discards the images already read.
            if (data == null)
            {
                return;
            }

            // Without ClipData, the single item is read from Data; otherwise every clip item is
            // read in order.
            var imgs = data.ClipData;
            if (imgs == null)
            {
                if (data.Data == null)
                {
                    return;
                }
                var img = GetByteStreamFromUri(data.Data);
                if (img == null)
                {
                    return;
                }
                images.Add(img);
            }
            else
            {
                for (var i = 0; i < imgs.ItemCount; i++)
                {
                    byte[] img = GetByteStreamFromUri(imgs.GetItemAt(i).Uri);
                    if (img == null)
                    {
                        return;
                    }
                    images.Add(img);
                }
            }
            FinishedPickingImages?.Invoke(this, images);
        }

        /// <summary>
        /// Reads the whole content behind the URI into memory, and returns null when there is no
        /// content resolver or no stream.
        /// </summary>
        private static byte[] GetByteStreamFromUri(Uri uri)
        {
            // user had pick an image
            var context = Xamarin.Essentials.Platform.AppContext.ContentResolver;
            if (context == null)
            {
                return null;
            }

            var stream = context.OpenInputStream(uri);
            if (stream == null)
            {
                return null;
            }

            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                var data = memoryStream.ToArray();
                stream.Close();
                return data;
            }
        }

        public async Task<List<FileData>> PickFilesAsync(string[] allowedTypes = null)
        {
            // The picker yields one file, so the returned list has exactly one element, which is
            // null when the pick was cancelled or replaced by a newer pick.
            var pickFile = await PickFileAsync(allowedTypes, Intent.ActionGetContent);
            List<FileData> fileDatas = new List<FileData>();
            fileDatas.Add(pickFile);
            return fileDatas;
        }

        private Task<FileData> PickFileAsync(string[] allowedTypes, string action)
        {
            // Cancel any previous task
            var tcs = new TaskCompletionSource<FileData>(GetRequestId());
            // The new source is swapped in and the old one completed with null, so an earlier
            // caller waiting on a pick receives null instead of waiting forever.
            Interlocked.Exchange(ref _completionSource, tcs)?.TrySetResult(null);

            try
            {
                // Launch picker
                var context = Xamarin.Essentials.Platform.AppContext;
                var pickerIntent = new Intent(context, typeof(FilePickerActivity));
                pickerIntent.SetFlags(ActivityFlags.NewTask);
                pickerIntent.PutExtra("EXTRA_ALLOWED_TYPES", allowedTypes);
                context.StartActivity(pickerIntent);

                EventHandler<FilePickerEventArgs> handler = null;
                EventHandler<FilePickerCancelledEventArgs> cancelledHandler = null;

                cancelledHandler = (s, e) =>
                {
                    // Exchange lets only the first callback take and complete the source; a later
                    // callback sees null and does nothing. Both handlers detach from the static
                    // events, which would otherwise outlive this pick.
                    var completionSource = Interlocked.Exchange(ref _completionSource, null);

                    FilePickerActivity.FilePickCancelled -= cancelledHandler;
                    FilePickerActivity.FilePicked -= handler;

                    if (e?.Exception != null)
                    {
                        completionSource?.SetException(e.Exception);        
                    }
                    else
                    {
                        completionSource?.SetResult(null);
                    }
                };

                handler = (s, e) =>
                {
                    var completionSource = Interlocked.Exchange(ref _completionSource, null);

                    FilePickerActivity.FilePickCancelled -= cancelledHandler;
                    FilePickerActivity.FilePicked -= handler;

                    completionSource?.SetResult(new FileData(
                        e.FilePath,
                        e.FileName,
                        e.FileExtension,
                        () =>
                        {
                            if (IOUtil.IsMediaStore(e.FilePath))
                            {
                                var uri = Uri.Parse(e.FilePath);
                                return Application.Context.ContentResolver.OpenInputStream(uri);
                            }
                            else
                            {
                                return System.IO.File.OpenRead(e.FilePath);
                            }
                        }));
                };

                FilePickerActivity.FilePickCancelled += cancelledHandler;
                FilePickerActivity.FilePicked += handler;
            }
            catch (System.Exception ex)
            {
                // If launching fails, the new source is faulted, and its task is returned already
                // failed.
                _completionSource.SetException(ex);
            }

            return _completionSource.Task;
        }

        /// <summary>
        /// Returns the current id and advances it, wrapping to 0 instead of overflowing: at
        /// Int32.MaxValue it returns MaxValue, and the next call returns 0.
        /// </summary>
        private int GetRequestId()
        {
            int id = _requestId;
            if (_requestId == Int32.MaxValue)
            {
                _requestId = 0;
            }
            else
            {
                _requestId++;
            }

            return id;
        }
    }
}

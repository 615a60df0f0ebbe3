// Stand-in for Android.App.DownloadManager (Mono.Android): the system's download service.
using System.Collections.Generic;
using Android.Net;

namespace Android.App
{
    /// <summary>
    /// Takes download requests. This host downloads nothing: each request is kept in
    /// <see cref="Enqueued"/> (its id is its place there, from 1), and none ever completes, so the
    /// downloaded-file lookups give null, as Android gives for an unfinished download.
    /// </summary>
    public sealed class DownloadManager : Java.Lang.Object
    {
        /// <summary>The id of the download, in a DOWNLOAD_COMPLETE broadcast.</summary>
        public const string ExtraDownloadId = "extra_download_id";

        /// <summary>Shows the downloads list.</summary>
        public const string ActionViewDownloads = "android.intent.action.VIEW_DOWNLOADS";

        /// <summary>
        /// Every request enqueued, oldest first.
        /// </summary>
        public static List<Request> Enqueued { get; } = new List<Request>();

        /// <summary>
        /// Queues <paramref name="request"/> and returns its id.
        /// </summary>
        public long Enqueue(Request request)
        {
            lock (Enqueued)
            {
                Enqueued.Add(request);
                return Enqueued.Count;
            }
        }

        /// <summary>
        /// The URI of the completed download <paramref name="id"/>, or null.
        /// </summary>
        public Uri GetUriForDownloadedFile(long id) => null;

        /// <summary>
        /// The MIME type of the completed download <paramref name="id"/>, or null.
        /// </summary>
        public string GetMimeTypeForDownloadedFile(long id) => null;

        /// <summary>
        /// A download request.
        /// </summary>
        public sealed class Request : Java.Lang.Object
        {
            /// <summary>
            /// A request to download <paramref name="uri"/>.
            /// </summary>
            public Request(Uri uri)
            {
                Uri = uri;
            }

            /// <summary>What to download.</summary>
            public Uri Uri { get; }

            /// <summary>The description shown.</summary>
            public string Description { get; private set; }

            /// <summary>Whether the downloads list shows it.</summary>
            public bool VisibleInDownloadsUi { get; private set; }

            /// <summary>The shared folder it is saved in (e.g. "Download").</summary>
            public string DestinationDirectory { get; private set; }

            /// <summary>The file name within that folder.</summary>
            public string DestinationSubPath { get; private set; }

            /// <summary>Whether the media scanner indexes the file.</summary>
            public bool ScannedByMediaScanner { get; private set; }

            /// <summary>Whether a notification shows it.</summary>
            public DownloadVisibility NotificationVisibility { get; private set; }

            /// <summary>The MIME type, or null.</summary>
            public string MimeType { get; private set; }

            /// <summary>The extra request headers.</summary>
            public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

            /// <summary>Sets the description.</summary>
            public Request SetDescription(string description)
            {
                Description = description;
                return this;
            }

            /// <summary>Sets whether the downloads list shows it.</summary>
            public Request SetVisibleInDownloadsUi(bool isVisible)
            {
                VisibleInDownloadsUi = isVisible;
                return this;
            }

            /// <summary>Saves it as <paramref name="subPath"/> in the shared folder <paramref name="dirType"/>.</summary>
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                DestinationDirectory = dirType;
                DestinationSubPath = subPath;
                return this;
            }

            /// <summary>Lets the media scanner index the file.</summary>
            public void AllowScanningByMediaScanner()
            {
                ScannedByMediaScanner = true;
            }

            /// <summary>Sets whether a notification shows it.</summary>
            public Request SetNotificationVisibility(DownloadVisibility visibility)
            {
                NotificationVisibility = visibility;
                return this;
            }

            /// <summary>Sets the MIME type.</summary>
            public Request SetMimeType(string mimeType)
            {
                MimeType = mimeType;
                return this;
            }

            /// <summary>Adds a request header.</summary>
            public Request AddRequestHeader(string header, string value)
            {
                Headers[header] = value;
                return this;
            }
        }
    }
}

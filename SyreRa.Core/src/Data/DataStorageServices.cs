namespace SyreRa.Core.Data
{
    using SyreRa.Core.Entities.Exceptions;
    using SyreRa.Core.Entities.Extensions;
    using SyreRa.Core.Entities.Interfaces.Data;
    using SyreRa.Core.Entities.Interfaces.Platform;
    using SyreRa.Core.Entities.Interfaces.Proxies.LocalDatabase;
    using SyreRa.Core.Entities.Interfaces.Repositories;
    using SyreRa.Core.Entities.Repository;
    using SyreRa.Core.Entities.Responses.Comments;
    using LiteDB;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Threading.Tasks;

    /// <summary>
    /// Implementation class to perform Local storage operations, which includes CRUD and DB operations for Local
    /// storage. These Implementation of CRUD operations are specific to app level data.
    /// Data is read from the local database and, when online, refreshed through the document's retrieval task.
    /// </summary>
    public class DataStorageServices : IDataStorageServices
    {
        private readonly IAppStatusHelper _appStatusHelper;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILocalDBProxy _localDBProxy;
        private readonly IPersistedDataWrapper _persistedDataWrapper;

        private bool IsInitialized { get; set; }

        private bool IsOfflineFeatureEnabled => _persistedDataWrapper.GetObject<bool>("IsOfflineStorageEnabled", false);

        /// <summary>
        /// Initializes a new instance of the <see cref="DataStorageServices"/> class.
        /// Implementation class to perform Local storage operations, which includes (CRUD) and DB operations for Local storage.
        /// </summary>
        /// <param name="persistedDataWrapper">Service object type (IPersistedDataWrapper) declared as parameter. </param>
        /// <param name="appStatusHelper">Service object type (IAppStatusHelper) declared as parameter. </param>
        /// <param name="analyticsService">Service object type (IAnalyticsService) declared as parameter.</param>
        /// <param name="localDBProxy">Service object type (ILocalDBProxy) declared as parameter.</param>
        /// <returns>new instance of <see cref="DataStorageServices"/> class.</returns>
        public DataStorageServices(
            IPersistedDataWrapper persistedDataWrapper,
            IAppStatusHelper appStatusHelper,
            IAnalyticsService analyticsService,
            ILocalDBProxy localDBProxy)
        {
            this._appStatusHelper = appStatusHelper;
            this._analyticsService = analyticsService;
            this._localDBProxy = localDBProxy;
            _persistedDataWrapper = persistedDataWrapper;
        }

        public event EventHandler<DocumentBase> DocumentsChangeStatus;

        /// <summary>
        /// To Upload Files in Storage path.
        /// </summary>
        /// <param name="localFilePathAttachments">the File Attachment.</param>
        /// <param name="mainFileDirectoryPath">the File Directory.</param>
        /// <param name="thumbNailDirectoryPath">the Thumb Nail Directory .</param>
        /// <param name="clearExistingFilesInDirectory">the Clear Existing Files In Directory.</param>
        public async Task UploadFilesToStorage(List<FileAttachment> localFilePathAttachments, string mainFileDirectoryPath, string thumbNailDirectoryPath, bool clearExistingFilesInDirectory = true)
        {
            // Both maps are keyed by local storage path, so two attachments with the same main or
            // thumbnail path make Add throw ArgumentException before anything is written to the
            // database.
            var mainFileDictionaryMapping = new Dictionary<string, KeyValuePair<string, byte[]>>();
            var thumbnailFileDictionaryMapping = new Dictionary<string, KeyValuePair<string, byte[]>>();

            // One WebClient is shared by every download in the loop and is disposed only after the
            // database work below has finished.
            using (var client = new WebClient())
            {
                foreach (var currentFileAttachment in localFilePathAttachments)
                {
                    // An attachment that already holds bytes is stored as it is. Only a null array
                    // triggers a download, and that download's result is written back onto the
                    // attachment.
                    if (currentFileAttachment.DataArray == null)
                    {
                        currentFileAttachment.DataArray = await UpdateFileDictionaryMappingToSave(mainFileDictionaryMapping, client, currentFileAttachment.FileAttachmentUrl, currentFileAttachment.FileAttachmentName, currentFileAttachment.LocalMainFileStoragePath);
                    }
                    else
                    {
                        mainFileDictionaryMapping.Add(currentFileAttachment.LocalMainFileStoragePath, new KeyValuePair<string, byte[]>(currentFileAttachment.FileAttachmentName, currentFileAttachment.DataArray));
                    }

                    // Thumbnails follow the same rule on their own, so an attachment can reuse its
                    // main bytes while its thumbnail is downloaded.
                    if (currentFileAttachment.ThumbnailDataArray == null)
                    {
                        currentFileAttachment.ThumbnailDataArray = await UpdateFileDictionaryMappingToSave(thumbnailFileDictionaryMapping, client, currentFileAttachment.ThumbNailFileUrl, currentFileAttachment.FileAttachmentName, currentFileAttachment.LocalThumbnailStoragePath);
                    }
                    else
                    {
                        thumbnailFileDictionaryMapping.Add(currentFileAttachment.LocalThumbnailStoragePath, new KeyValuePair<string, byte[]>(currentFileAttachment.FileAttachmentName, currentFileAttachment.ThumbnailDataArray));
                    }
                }

                // All downloads finish before this single database operation starts, so a failed
                // download leaves the directories as they were.
                _localDBProxy.PerformLiteDBOperations(database =>
                {
                    // Each directory is cleared before its new files are written, so clearing
                    // never removes files written in this call. With the flag false, new files are
                    // added next to existing ones.
                    if (clearExistingFilesInDirectory) _localDBProxy.DeleteFilesFromLocalStorageDirectory(mainFileDirectoryPath, database);
                    _localDBProxy.UploadFilesToStorage(mainFileDictionaryMapping, database);
                    if (clearExistingFilesInDirectory) _localDBProxy.DeleteFilesFromLocalStorageDirectory(thumbNailDirectoryPath, database);
                    _localDBProxy.UploadFilesToStorage(thumbnailFileDictionaryMapping, database);
                });
            }
        }

        private async Task<byte[]> UpdateFileDictionaryMappingToSave(Dictionary<string, KeyValuePair<string, byte[]>> dictionary, WebClient client, string fileUrl, string fileAttachmentName, string localFileStoragePath)
        {
            // A blank URL is skipped: nothing is added to the map and the attachment keeps a null
            // array.
            if (string.IsNullOrWhiteSpace(fileUrl))
                return null;

            using (var stream = await client.OpenReadTaskAsync(fileUrl))
            using (var memoryStream = new MemoryStream())
            {
                await stream.CopyToAsync(memoryStream);
                var byteArray = memoryStream.ToArray();
                // A path already in the map makes Add throw, which aborts the whole upload.
                dictionary.Add(localFileStoragePath, new KeyValuePair<string, byte[]>(fileAttachmentName, byteArray));
                return byteArray;
            }
        }

        /// <summary>
        /// To Get Files from Directory Path.
        /// </summary>
        /// <param name="directoryPathToGetFiles">the Directory Path To Get Files.</param>
        public Dictionary<string, byte[]> GetFiles(string directoryPathToGetFiles)
        {
            return _localDBProxy.GetFiles(directoryPathToGetFiles);
        }

        /// <summary>
        /// Assigns the byte array.
        /// </summary>
        /// <param name="fileAttachments">The file attachments.</param>
        /// <param name="mainFilesDirectory">The main files directory.</param>
        /// <param name="thumbnailFilesDirectory">The thumbnail files directory.</param>
        public void AssignByteArrayToFileAttachments(List<FileAttachment> fileAttachments, string mainFilesDirectory, string thumbnailFilesDirectory)
        {
            // Both lookups read stored files. Attachments whose paths have no stored file keep
            // their current arrays.
            var mainAttachmentsDictionary = GetFiles(mainFilesDirectory);
            var thumbnailDictionary = GetFiles(thumbnailFilesDirectory);

            foreach (var attachment in fileAttachments)
            {
                if (mainAttachmentsDictionary.ContainsKey(attachment.LocalMainFileStoragePath))
                    attachment.DataArray = mainAttachmentsDictionary[attachment.LocalMainFileStoragePath];

                if (thumbnailDictionary.ContainsKey(attachment.LocalThumbnailStoragePath))
                    attachment.ThumbnailDataArray = thumbnailDictionary[attachment.LocalThumbnailStoragePath];
            }
        }

        /// <summary>
        /// Removes the item with the given key from the local store.
        /// </summary>
        /// <param name="documentId">The document identifier.</param>
        /// <param name="key">The key.</param>
        public bool DeleteObject(string documentId, BsonValue key)
        {
            return _localDBProxy.DeleteObject(documentId, key);
        }

        /// <summary>
        /// Deletes the file provided from the local store directory.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public bool DeleteFile(string filePath)
        {
            return _localDBProxy.DeleteFile(filePath);
        }

        /// <summary>
        /// The GetLocalStorageDocument method returns the stored local storage document.
        /// </summary>
        /// <param name="documentId">Service object type (string) declared as parameter.</param>
        /// <typeparam name="T">the model instance.</typeparam>
        /// <returns> where the stored document is returned.</returns>
        public async Task<LocalStorageDocument<T>> GetLocalStorageDocument<T>(string documentId)
        {
            // This runs synchronously; the completed task only fits the async signature.
            var objectToReturn = _localDBProxy.GetLocalStorageDocument<LocalStorageDocument<T>>(documentId);
            await Task.CompletedTask;
            return objectToReturn;
        }

        /// <summary>
        /// initializes the LocalDB service with the designated file.
        /// </summary>
        /// <param name="encryptionKey">The encryption key of the local database.</param>
        /// <param name="userId">The user identifier.</param>
        public bool InitializeLocalDataStoreForUser(string encryptionKey, int userId)
        {
            try
            {
                // Each user gets a separate database file, so switching user id opens a different
                // store.
                var dbFileName = $"FieldMobileDB_{userId}";

                // Only a successful open marks the service as initialized. An exception leaves the
                // previous IsInitialized value and returns false.
                IsInitialized = _localDBProxy.InitializeDatabase(dbFileName, encryptionKey);
                if (IsInitialized)
                {
                    _analyticsService.LogEvent(
                    "Local Storage Initialized",
                    new Dictionary<string, string>());
                }

                return IsInitialized;
            }
            catch (Exception ex)
            {
                _analyticsService.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The InitializeDocument method saves a new instance of the model when the document does not exist yet.
        /// </summary>
        /// <param name="documentId">Service object type (string) declared as parameter.</param>
        /// <param name="documentKey">Service object type (string) declared as parameter.</param>
        /// <typeparam name="T">the model instance.</typeparam>
        public void InitializeDocument<T>(string documentId, string documentKey)
        {
            // An existing document is left untouched, so calling this again never resets stored
            // data.
            var documentExists = _localDBProxy.CheckIfDocumentExists(documentId, documentKey);

            if (!documentExists)
            {
                // T needs a public parameterless constructor, otherwise Activator throws. The new
                // instance is saved as JSON.
                var model = Activator.CreateInstance(typeof(T));
                Save(documentId, documentKey, model);
            }
        }

        /// <summary>
        /// The Retrieve method calls and returns the DocumentBase model with the data retrieved from either local data store or the api.
        /// </summary>
        /// <param name="request">Service object type (DocumentBase) declared as parameter.</param>
        /// <param name="shouldFetchFromService">Service object type (bool) declared as parameter.</param>
        /// <param name="shouldReturnLocalDataFirst">Service object type (bool) declared as parameter.</param>
        /// <returns> where request data is returned.</returns>
        public async Task<DocumentBase> Retrieve(DocumentBase request, bool shouldFetchFromService = true, bool shouldReturnLocalDataFirst = false)
        {
            try
            {
                // This throws inside the try, so callers get the request back with the exception
                // recorded rather than a thrown error.
                if (!IsInitialized) throw new InvalidOperationException("Local DB Data Services must be initialized before use!");

                // With the offline feature off, local data is never read and the request starts
                // with empty content.
                var result = IsOfflineFeatureEnabled ? _localDBProxy.GetString(request.DocumentId, request.DocumentKey) : string.Empty;

                request.RawContent = result;
                request.IsLocalDataAvailable = !string.IsNullOrEmpty(request.RawContent);
                request.IsNewDataAvailableFromFetchSync = false;

                // When offline, the local content is the final answer and listeners are told right
                // away.
                if (_appStatusHelper.IsOffline)
                {
                    DocumentsChangeStatus?.Invoke(this, request);
                    return request;
                }

                // These early returns do not raise DocumentsChangeStatus, unlike the offline path
                // and the normal end of the method.
                if (!shouldFetchFromService || request.RetrievalTask == null || _appStatusHelper.IsSiteUnderMaintenance)
                    return request;

                // Local content is returned at once and the server fetch continues in the
                // background. FetchAndStoreSync raises the event again only if the content changes
                // or the fetch fails with an HTTP error.
                if (shouldReturnLocalDataFirst && request.IsLocalDataAvailable)
                {
                    FetchAndStoreSync(request);
                }
                else
                {
                    result = await FetchAndStoreAsync(request.DocumentId, request.DocumentKey, request.RetrievalTask);
                    // A blank server result keeps the local content and LastSynced as they were.
                    if (!result.IsBlank())
                    {
                        request.LastSynced = DateTime.UtcNow;
                        request.RawContent = result;
                        request.DidRetrievalTaskFailed = false;
                    }
                }
            }
            catch (CustomHttpException ex)
            {
                // On Unauthorized the stored copy is overwritten with an empty string, so later
                // offline reads find no local data for this document.
                if (ex.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await Save(request.DocumentId, request.DocumentKey, string.Empty);
                    request.RawContent = string.Empty;
                }

                HandleCustomExceptionFromServiceCall(ex, request);
            }
            catch (Exception ex)
            {
                HandleGenericExceptionFromServiceCall(ex, request);
            }

            DocumentsChangeStatus?.Invoke(this, request);
            return request;
        }

        /// <summary>
        /// The Save method stores the object as a string, serializing it to JSON unless it already is a string.
        /// </summary>
        /// <param name="mainId">Service object type (string) declared as parameter.</param>
        /// <param name="valueKey">Service object type (string) declared as parameter.</param>
        /// <param name="objectToSave">Service object type (object) declared as parameter.</param>
        /// <returns> a completed task.</returns>
        public Task Save(string mainId, string valueKey, object objectToSave)
        {
            // Saving requires initialization even when called internally from Retrieve or
            // InitializeDocument.
            if (!IsInitialized) throw new InvalidOperationException("Local DB Data Services must be initialized before use!");

            string stringToSave;

            // A string is stored as is and not JSON-quoted, so raw server responses and empty
            // strings round-trip unchanged.
            if (objectToSave is string stringValue)
            {
                stringToSave = stringValue;
            }
            else
            {
                stringToSave = JsonConvert.SerializeObject(objectToSave);
            }

            _localDBProxy.SetString(mainId, valueKey, stringToSave);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The SaveLocalStorageDocument method.
        /// </summary>
        /// <param name="documentId">Service object type (string) declared as parameter.</param>
        /// <param name="documentToSave">Service object type (LocalStorageDocument) declared as parameter.</param>
        /// <typeparam name="T">the model instance.</typeparam>
        public async Task SaveLocalStorageDocument<T>(string documentId, LocalStorageDocument<T> documentToSave)
        {
            // The completed await only fits the async signature; the save itself is synchronous.
            await Task.CompletedTask;
            _localDBProxy.SaveLocalStorageDocument(documentToSave, documentId);
        }

        /// <summary>
        /// The ClearLocalDataStore method returns a bool if the localDB was successfully deleted, false if it did not.
        /// </summary>
        /// <returns>a bool depending on the result.</returns>
        public bool ClearLocalDataStore()
        {
            try
            {
                _localDBProxy.ClearLocalDataStore();

                // After clearing, every Retrieve and Save fails until
                // InitializeLocalDataStoreForUser is called again.
                IsInitialized = false;

                return true;
            }
            catch (Exception ex)
            {
                _analyticsService.LogException(ex);
                return false;
            }
        }

        public async Task<DocumentPOCO<T>> Retrieve<T>(DocumentPOCO<T> request, bool shouldFetchFromService = true)
        {
            try
            {
                if (!IsInitialized) throw new InvalidOperationException("LiteDB Data Services must be initialized before use!");

                // This path uses LocalStorageDocument records, which carry their own sync time,
                // not the plain string store used by the other Retrieve.
                var result = IsOfflineFeatureEnabled ? await GetLocalStorageDocument<T>(request.DocumentId) : null;

                var returnLocalData = false;

                if (result != null)
                {
                    request.RawContent = result.ObjectToSave;
                    request.LastSynced = result.LastSyncedDateTime;

                    // we return local data but only if its less than our minutes to refresh
                    returnLocalData = request.CheckForLastRefreshTime
                                      && DateTime.UtcNow - result.LastSyncedDateTime < TimeSpan.FromMinutes(request.MinutesToRefresh);
                }

                if (_appStatusHelper.IsOffline)
                {
                    // When offline, availability reflects any local copy, even a stale one.
                    request.IsLocalDataAvailable = !request.RawContent.IsNull();
                    DocumentsChangeStatus?.Invoke(this, request);
                    return request;
                }

                // Fresh local data short-circuits here without raising DocumentsChangeStatus.
                if (!shouldFetchFromService || request.RetrievalTask == null
                    || _appStatusHelper.IsSiteUnderMaintenance || returnLocalData) return request;

                result = await FetchAndStoreLocalStorageDocumentAsync(
                    request.DocumentId, request.RetrievalTask);

                // A null server result keeps the local content and DidFetchFromServer stays unset.
                if (!result.IsNull() && !result.ObjectToSave.IsNull())
                {
                    request.DidFetchFromServer = true;

                    request.LastSynced = result.LastSyncedDateTime;
                    request.RawContent = result.ObjectToSave;
                    request.DidRetrievalTaskFailed = false;
                }
            }
            catch (CustomHttpException ex)
            {
                HandleCustomExceptionFromServiceCall(ex, request);
            }
            catch (Exception ex)
            {
                HandleGenericExceptionFromServiceCall(ex, request);
            }

            DocumentsChangeStatus?.Invoke(this, request);
            return request;
        }

        private void HandleCustomExceptionFromServiceCall(CustomHttpException ex, DocumentBase request)
        {
            // An HTTP failure keeps whatever content the request already holds and only reports
            // availability based on it.
            request.IsLocalDataAvailable = !string.IsNullOrEmpty(request.RawContent);
            request.DidRetrievalTaskFailed = true;
            request.LastDocumentException = ex;
            request.StatusDataFromServer = ex.StatusCode;
        }

        private void HandleGenericExceptionFromServiceCall(Exception ex, DocumentBase request)
        {
            // Any non-HTTP failure drops the content completely, including local data read
            // earlier.
            request.RawContent = null;
            request.IsLocalDataAvailable = false;
            request.LastDocumentException = ex;
        }

        private async Task<string> FetchAndStoreAsync(string mainId, string valueKey, Func<Task<string>> retrievalTask)
        {
            var result = await retrievalTask();
            if (!result.IsBlank() && IsOfflineFeatureEnabled) await Save(mainId, valueKey, result);

            return result;
        }

        /// <summary>
        /// This runs fire-and-forget from Retrieve. It captures the fields first so it works on the
        /// request's values at the time of the call. CustomHttpException updates the request; other
        /// exceptions are only logged.
        /// </summary>
        private async void FetchAndStoreSync(DocumentBase documentBase)
        {
            var mainId = documentBase.DocumentId;
            var valueKey = documentBase.DocumentKey;
            var retrievalTask = documentBase.RetrievalTask;
            var rawContent = documentBase.RawContent;

            try
            {
                var result = await retrievalTask();

                // Server and local strings are compared as JSON string values. Identical content
                // neither saves nor raises the event, so listeners see only real changes.
                if (!result.IsBlank() && IsOfflineFeatureEnabled && !JToken.DeepEquals(result, rawContent))
                {
                    await Save(mainId, valueKey, result);
                    documentBase.LastSynced = DateTime.UtcNow;
                    documentBase.RawContent = result;
                    documentBase.DidRetrievalTaskFailed = false;
                    documentBase.IsNewDataAvailableFromFetchSync = true;
                    DocumentsChangeStatus?.Invoke(this, documentBase);
                }
            }
            catch (CustomHttpException ex)
            {
                // As in Retrieve, Unauthorized wipes the stored copy so stale data is not shown
                // offline.
                if (ex.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await Save(mainId, valueKey, string.Empty);
                    documentBase.RawContent = string.Empty;
                }

                documentBase.IsLocalDataAvailable = !string.IsNullOrEmpty(documentBase.RawContent);
                documentBase.DidRetrievalTaskFailed = true;
                documentBase.LastDocumentException = ex;
                documentBase.IsNewDataAvailableFromFetchSync = false;
                documentBase.StatusDataFromServer = ex.StatusCode;
                DocumentsChangeStatus?.Invoke(this, documentBase);
            }
            catch (Exception ex)
            {
                _analyticsService.LogException(ex);
            }
        }

        private async Task<LocalStorageDocument<T>> FetchAndStoreLocalStorageDocumentAsync<T>(string documentId, Func<Task<T>> retrievalTask)
        {
            var result = await retrievalTask();

            // LastSyncedDateTime is set even when the result is null, but such a document is
            // neither saved nor used by the caller.
            var documentToReturn = new LocalStorageDocument<T>()
            {
                LastSyncedDateTime = DateTime.UtcNow,
                ObjectToSave = result
            };

            if (!result.IsNull() && IsOfflineFeatureEnabled) await SaveLocalStorageDocument(documentId, documentToReturn);

            return documentToReturn;
        }
    }
}

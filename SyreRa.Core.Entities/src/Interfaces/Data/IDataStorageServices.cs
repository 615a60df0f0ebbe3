using SyreRa.Core.Entities.Repository;

using LiteDB;

using SyreRa.Core.Entities.Responses.Comments;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Data
{
    /// <summary>
    /// Interface to handle all of the actions that can be performed on the data
    /// </summary>
    public interface IDataStorageServices
    {
        /// <summary>
        /// Retrieve a document from the local storage or fetch one from the api
        /// </summary>
        /// <param name="request">The request which contains the info about the document that needs to be invoked</param>
        /// <param name="shouldFetchFromService">
        /// If false, this will return whatever is there locally. Otherwise local data stored
        /// is updated via an API call.
        /// </param>
        /// <param name="shouldReturnLocalDataFirst">
        /// If true, data stored locally will be returned first to the client who makes the call.
        /// client can additionaly specifiy to fetch from api, then which case data will be returned from api.
        /// </param>
        Task<DocumentBase> Retrieve(DocumentBase request, bool shouldFetchFromService = true, bool shouldReturnLocalDataFirst = false);

        /// <summary>
        /// Save an object locally in the document as a string.
        /// </summary>
        /// <param name="mainId">Document id</param>
        /// <param name="valueKey">Document Key</param>
        /// <param name="objectToSave">Object that needs to be saved</param>
        Task Save(string mainId, string valueKey, object objectToSave);

        /// <summary>
        /// Initializes the local data store for user
        /// </summary>
        /// <param name="encryptionKey">Encryption key to note with the local data store file name</param>
        /// <param name="userId">user's id</param>
        /// <returns>indicates whether the initialization is successful</returns>
        bool InitializeLocalDataStoreForUser(string encryptionKey, int userId);

        /// <summary>
        /// Clears the local data store
        /// </summary>
        /// <returns>indicates whether the task is performed successfully or not</returns>
        bool ClearLocalDataStore();

        /// <summary>
        /// Sets up the document under this id and key for type T before it is read or saved.
        /// </summary>
        void InitializeDocument<T>(string documentId, string documentKey);

        /// <summary>
        /// Event that is raised when a document has its change status updated, either via
        /// a save or via a fetch from the API.
        /// </summary>
        event EventHandler<DocumentBase> DocumentsChangeStatus;

        /// <summary>
        /// When clearExistingFilesInDirectory is true, files already in the target directory are
        /// removed before the upload.
        /// </summary>
        Task UploadFilesToStorage(List<FileAttachment> localFilePathAttachments, string mainFileDirectoryPath, string thumbNailDirectoryPath,
                                                                                  bool clearExistingFilesInDirectory = true);

        /// <summary>
        /// Keyed by file path, with each file's bytes as the value.
        /// </summary>
        Dictionary<string, byte[]> GetFiles(string directoryPathToGetFiles);

        /// <summary>
        /// Fills the byte contents of each attachment from the main and thumbnail directories.
        /// </summary>
        void AssignByteArrayToFileAttachments(List<FileAttachment> fileAttachments, string mainFilesDirectory, string thumbnailFilesDirectory);

        /// <summary>
        /// Returns whether an object with this key was removed.
        /// </summary>
        bool DeleteObject(string documentId, BsonValue key);

        /// <summary>
        /// Returns whether the file was deleted.
        /// </summary>
        bool DeleteFile(string filePath);

        /// <summary>
        /// Retrieve a document from the local storage or fetch one from the api
        /// </summary>
        /// <param name="request">The request which contains the info about the document that needs to be invoked</param>
        /// <param name="shouldFetchFromService">
        /// If false, this will return whatever is there locally. Otherwise a platorm specific service will be called to
        /// retrieve the data from an API call. If offline retrieval from API fails, data be fetched from local storage.
        /// </param>
        Task<DocumentPOCO<T>> Retrieve<T>(DocumentPOCO<T> request, bool shouldFetchFromService = true);

        /// <summary>
        /// Reads a typed document by id from local storage.
        /// </summary>
        Task<LocalStorageDocument<T>> GetLocalStorageDocument<T>(string documentId);

        /// <summary>
        /// Stores a typed document under the id, for GetLocalStorageDocument to read back.
        /// </summary>
        Task SaveLocalStorageDocument<T>(string documentId, LocalStorageDocument<T> documentToSave);
    }
}

using LiteDB;

using System;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Interfaces.Proxies.LocalDatabase
{
    /// <summary>
    /// Interface class for DB operations. This contains all the methods related to DB Operations that are required by the proxies of Entities project
    /// </summary>
    public interface ILocalDBProxy
    {
        /// <summary>
        /// Initializes the database
        /// </summary>
        /// <param name="localDataStoreName">Local data store name.</param>
        /// <param name="encryptionKey">Encryption key.</param>
        /// <returns>bool indicating whether initalization is successfull or not</returns>
        bool InitializeDatabase(string localDataStoreName, string encryptionKey);

        /// <summary>
        /// Sets the string object in the local with the given 
        /// mainId and valueKey
        /// </summary>
        /// <param name="mainId">Main Id.</param>
        /// <param name="valueKey">Value Key.</param>
        /// <param name="stringToSave">String to save.</param>
        void SetString(string mainId, string valueKey, string stringToSave);

        /// <summary>
        /// Indicates whether a record with the given mainId and ValueKey exists or not
        /// </summary>
        /// <returns><c>true</c>, if information set, <c>false</c> otherwise.</returns>
        /// <param name="mainId">Main Id.</param>
        /// <param name="valueKey">Value Key.</param>
        bool CheckIfDocumentExists(string mainId, string valueKey);

        /// <summary>
        /// Gets the string object stored under the given MainId and ValueKey
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="documentId">Main Id.</param>
        /// <param name="documentKey">Value Key.</param>
        string GetString(string documentId, string documentKey);

        /// <summary>
        /// Gets the objects based on the given predicate from the give document
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="documentId">Main Id.</param>
        /// <param name="expression">Lambda predicate</param>
        List<T> GetObjects<T>(string documentId, Func<T, bool> expression);

        /// <summary>
        /// Gets the object from the given document against the primary key
        /// </summary>
        /// <returns>The object</returns>
        /// <param name="documentId">MAin Id.</param>
        /// <param name="primaryKey">Value Key.</param>
        T GetObjectById<T>(string documentId, BsonValue primaryKey);

        /// <summary>
        /// Indicates whether the object is already there against the program
        /// if its already there the object willgets updated if not new object will be created
        /// </summary>
        /// <param name="documentId">Main Id.</param>
        /// <param name="primaryKey">Value Key.</param>
        /// <param name="objectToSave">Object that needs to be stored.</param>
        bool SetObject<T>(string documentId, T objectToSave, BsonValue primaryKey);

        /// <summary>
        /// The dictionary maps a file path to a pair of a key string and the file bytes. The call
        /// works inside the database handle passed in.
        /// </summary>
        void UploadFilesToStorage(Dictionary<string, KeyValuePair<string, byte[]>> localFilePathAttachmentDictionary, ILiteDatabase db);

        /// <summary>
        /// Performs LiteDB operations on a certain file.
        /// </summary>
        /// <param name="dbOperationToInvoke"></param>
        void PerformLiteDBOperations(Action<LiteDatabase> dbOperationToInvoke);

        /// <summary>
        /// Removes files stored under the directory path through the given database handle.
        /// </summary>
        void DeleteFilesFromLocalStorageDirectory(string localStorageFileDirectoryPath, ILiteDatabase db);

        /// <summary>
        /// Keyed by file path, with each file's bytes as the value.
        /// </summary>
        Dictionary<string, byte[]> GetFiles(string directoryPathToGetFiles);

        /// <summary>
        /// Deletes the object based on the primary key.
        /// </summary>
        /// <returns>Delete the object.</returns>
        /// <param name="documentId">Main Id.</param>
        /// <param name="key">Key of the object that needs to be deleted.</param>
        bool DeleteObject(string documentId, BsonValue key);

        /// <summary>
        /// Returns whether the file was deleted.
        /// </summary>
        bool DeleteFile(string filePath);

        /// <summary>
        /// The argument order is document first, then id, which is the reverse of
        /// IDataStorageServices.SaveLocalStorageDocument.
        /// </summary>
        void SaveLocalStorageDocument<T>(T localDocumentToStore, string documentId);

        /// <summary>
        /// Reads the whole document of type T stored under the id.
        /// </summary>
        T GetLocalStorageDocument<T>(string documentId);

        /// <summary>
        /// Removes all local data from the store.
        /// </summary>
        void ClearLocalDataStore();
    }
}

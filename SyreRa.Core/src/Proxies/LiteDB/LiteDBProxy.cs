using System;
using System.Collections.Generic;
using System.Linq;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Proxies.LocalDatabase;
using LiteDB;

namespace SyreRa.Core.Proxies.LiteDB
{
    /// <summary>
    /// Implementation of the <see cref="ILocalDBProxy"/> interface using
    /// the LiteDB database.
    /// The proxy implements lazy intialization, the data base is only
    /// created when it is initialized. Prior to initialization any
    /// operation on the database is a no operation operation.
    /// The proxy includes support to read binary files from local
    /// storage as well as store them.
    /// </summary>
    public class LiteDBProxy : ILocalDBProxy
    {
        bool _isInitialized;
        string _encryptionKey;
        string _localDataStoreName;
        const string LocalFileStoragePathPrefix = "$/";

        /// <summary>
        /// Initializes the connection to the local storage database.
        /// </summary>
        /// <param name="localDataStoreName">
        /// The local storage name which is an encrypted LiteDB database.
        /// </param>
        /// <param name="encryptionKey">
        /// The local database encryption key.
        /// </param>
        /// <returns>
        /// True if the database is created and intialized, false otherwise.
        /// </returns>
        public bool InitializeDatabase(string localDataStoreName, string encryptionKey)
        {
            //calls to the data base are effectively no-ops until
            //the database is intialized.
            if (encryptionKey.IsBlank())
                return false;

            // A second call keeps the first store name and key; ClearLocalDataStore must run
            // before switching to another store.
            if (_isInitialized)
                return true;
          
            // These fields must be set before GetDataBase, which throws while either is null.
            _localDataStoreName = localDataStoreName;
            _encryptionKey = encryptionKey;

            // Specify the exact file path for the local storage database.
            const string localDatastoreDirectory = "AppDBHolder";
            // This folder path must match the one built in GetDataBase and ClearLocalDataStore,
            // which repeat the same "AppDBHolder" name.
            var directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            var dbFolderPath = System.IO.Path.Combine(directory, localDatastoreDirectory);
            
            // Creates the directory holding the local storage database if necessary.
            if (!System.IO.Directory.Exists(dbFolderPath))
            {
                System.IO.Directory.CreateDirectory(dbFolderPath);
            }
            
            // If this succeeds we are calling an encrypted LiteDB databse to
            // our local storage proxy. The local storage database is now ready
            // for use.
            using (GetDataBase())
            {
                _isInitialized = true;
                return true;
            }
        }

        /// <summary>
        /// Explicitly initializes a connection to the local LiteDB database if
        /// the user is logged in and all required information to instantiate
        /// the database is present.
        /// </summary>
        /// <returns>
        /// A LiteDB database object representing an established connection 
        /// to the local LiteDB database.
        /// </returns>
        /// <exception cref="System.Exception">
        /// When required procedures are not set an exception is thrown.
        /// </exception>
        LiteDatabase GetDataBase()
        {
            // Only null is rejected here; a blank store name still reaches Path.Combine.
            if(_localDataStoreName.IsNull() || _encryptionKey.IsNull())
            {
                throw new Exception("Invalid Data Store Connection String.");
            }
            
            const string localDatastoreDirectory = "AppDBHolder";
            var directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            // Unlike InitializeDatabase, this path includes the store file name itself.
            var dbFolderPath = System.IO.Path.Combine(directory, localDatastoreDirectory, _localDataStoreName);

            var mapper = new BsonMapper();
            // DateTimes are stored as round-trip "o" strings with invariant culture so the Kind
            // and full precision survive a save and reload; changing the format makes existing
            // records unreadable.
            mapper.RegisterType<DateTime>
            (
                serialize: (value) => value.ToString("o", System.Globalization.CultureInfo.InvariantCulture),
                deserialize: bson => DateTime.ParseExact(bson.AsString, "o", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind)
            );
            
            // A new connection is opened on every call; callers must dispose it, as the using
            // blocks here do.
            return new LiteDatabase(new ConnectionString
            {
                Filename = dbFolderPath,
                Password = _encryptionKey
            }, mapper);
        }

        /// <summary>
        /// Instantiates LiteDBDatabase and delegates database operations
        /// to the given Action while handling disposal.
        /// </summary>
        /// <param name="dbOperationToInvoke">
        /// Action which back the code to sync or async execution.
        /// </param>
        public void PerformLiteDBOperations(Action<LiteDatabase> dbOperationToInvoke)
        {
            // The connection stays open only while the action runs; the action must not keep db
            // for later use.
            using (var db = GetDataBase())
            {
                dbOperationToInvoke?.Invoke(db);
            }
        }

        public void DeleteFilesFromLocalStorageDirectory(string localStorageFileDirectoryPath, ILiteDatabase db)
        {
            var directoryPrefix = DirectoryPrefix(localStorageFileDirectoryPath);
            var allFilesWithinDirectory =  db.FileStorage.Find(i => i.Id.StartsWith(directoryPrefix)).ToList();

            foreach (var file in allFilesWithinDirectory)
            {
                //delete each and every file within the task directory
                db.FileStorage.Delete(file.Id);
            }
        }

        public void ClearLocalDataStore()
        {
            // Specify the exact file path for the local storage database.
            const string localDatastoreDirectory = "AppDBHolder";
            var directory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            var dbFolderPath = System.IO.Path.Combine(directory, localDatastoreDirectory);
            
            // Empties the directory holding the local storage database if it exists.
            if (System.IO.Directory.Exists(dbFolderPath))
            {
                var databaseDirectoryinfo = new System.IO.DirectoryInfo(dbFolderPath);
                
                // Only the contents are removed; the "AppDBHolder" folder itself is kept for the
                // next initialization.
                foreach (var file in databaseDirectoryinfo.GetFiles())
                {
                    file.Delete(); 
                }
                
                foreach (var subDirectory in databaseDirectoryinfo.GetDirectories())
                {
                    subDirectory.Delete(true); 
                }
            }
            
            // Resetting these makes later GetString and SetString calls no-ops and later
            // GetDataBase calls throw until the database is initialized again.
            _encryptionKey = null;
            _localDataStoreName = null;
            _isInitialized = false;
        }
     
        /// <summary>
        /// Returns a document based store of key, value pairs for the calling
        /// client. A given collection can contain multiple documents. For
        /// example documentId can be a collection id such as config with a
        /// key, value set such as "gpsFix","30".
        /// </summary>
        /// <param name="documentId">
        /// The ID of the document to retrieve from the local data store.
        /// </param>
        /// <param name="documentKey">
        /// The specific key to parse for from within the document.
        /// i.e. The string "gpsFix" in the example above.
        /// </param>
        /// <returns>
        /// The string named by the given document key.
        /// </returns>
        public string GetString(string documentId, string documentKey)
        {
            // Before initialization an empty string is returned, the same as for a missing key, so
            // callers cannot tell the two apart.
            if (!_isInitialized) return string.Empty;
            
            string foundString;
           
            using (var db = GetDataBase())
            {
                // Get a document-based collection of the given ID (ex. "Auth").
                var testCollection = db.GetCollection(documentId);
               
                // Get all the documents within the given collection.
                var allDocuments = testCollection.FindAll();
                
                // Isolate and get the document we are looking for based on the given key (i.e. AuthToken).
                var documentByKey = allDocuments.FirstOrDefault(i => i.Keys.Contains(documentKey));
                
                // If we find the document, we can return its value, otherwise we return an empty string as no
                // search results were found.
                foundString = documentByKey == null
                            ? string.Empty
                            : documentByKey[documentKey].AsString;
            }
            
            return foundString;
        }

        /// <summary>
        /// Stores a serializable object to the local storage database.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the object to store.
        /// </typeparam>
        /// <param name="documentId">
        /// The name of the local document store or collection.
        /// </param>
        /// <param name="objectToSave">
        /// The object to persist.
        /// </param>
        /// <param name="primaryKey">
        /// The primary key to identify the object to be saved.
        /// </param>
        /// <returns>
        /// True if the object is successfully stored, false otherwise.
        /// </returns>
        public bool SetObject<T>(string documentId, T objectToSave, BsonValue primaryKey)
        {
            // Unlike GetString and SetString, this and the other accessors have no initialization
            // guard and throw through GetDataBase when uninitialized.
            using (var db = GetDataBase())
            {
                // Insert or update the object under the given primary key.
                var storedObjects = db.GetCollection<T>(documentId);
                return storedObjects.Upsert(primaryKey, objectToSave);
            }
        }

        public void SaveLocalStorageDocument<T>(T localDocumentToStore, string documentId)
        {
            using (var db = GetDataBase())
            {
                var localDocument = db.GetCollection<T>(documentId);
                
                // Since this is a local storage dcoument there will only be one instance in the database at a time.
                localDocument.DeleteAll();
                localDocument.Insert(localDocumentToStore);
            }
        }

        /// <summary>
        /// Gets the only instance of an object stored in the local storage.
        /// We can do this because any objects stored in local docs will
        /// always be the only instance in the database.
        /// </summary>
        /// <returns>
        /// The single instance of an object stored in local storage.
        /// </returns>
        public T GetLocalStorageDocument<T>(string documentId)
        {
            using (var db = GetDataBase())
            {
                var localDocument = db.GetCollection<T>(documentId);
                var localDocInstance = localDocument.FindAll();
                // An empty collection gives default(T), so callers must handle null for reference
                // types.
                return localDocInstance.FirstOrDefault();
            }
        }

        /// <summary>
        /// Writes the given files to local device storage.
        /// </summary>
        /// <param name="localFilePathAttachmentDictionary">
        /// A list of KV host paths against their file IDs to persist to disk.
        /// </param>
        /// <param name="db">
        /// The database connection to invoke the file persistance on.
        /// </param>
        public void UploadFilesToStorage(Dictionary<string, KeyValuePair<string, byte[]>> localFilePathAttachmentDictionary, ILiteDatabase db)
        {
            // Save each and every attachment with a file name normalized directory path.
            foreach (var id in localFilePathAttachmentDictionary.Keys)
            {
                //use the attachment ID for file name 
                var attachmentToByteArray = localFilePathAttachmentDictionary[id];

                using (var memoryStream = new System.IO.MemoryStream(attachmentToByteArray.Value))
                {
                    // The "$/" prefix must match DeleteFile, and GetFiles strips exactly these two
                    // characters from the id.
                    var normalizedFilePath = LocalFileStoragePathPrefix + id;
                        
                    // using the LiteDB file storage feature  
                    // Adding $/ in front of string specifies a directory path.
                    db.FileStorage.Upload( normalizedFilePath, attachmentToByteArray.Key, memoryStream);
                }
            }
        }
    
        /// <summary>
        /// Returns the files from local storage based on the given directory path.
        /// </summary>
        /// <param name="directoryPathToGetFiles">
        /// The search directory from within local storage to return viable files from.
        /// </param>
        /// <returns>
        /// A key pair value mapping of file name, file byte arrays based on the files
        /// found within the given directory path.
        /// </returns>
        public Dictionary<string, byte[]> GetFiles(string directoryPathToGetFiles)
        {
            using (var db = GetDataBase())
            {
                var directoryPrefix = DirectoryPrefix(directoryPathToGetFiles);
                var filesFound = db.FileStorage.Find(i => i.Id.StartsWith(directoryPrefix)).ToList();
                
                var idByteArrayMapping = new Dictionary<string, byte[]>();

                filesFound.ForEach(x =>
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        x.CopyTo(ms);
                       
                        var bytes = ms.ToArray();
                        // Substring(2) drops the "$/" prefix, giving back the key passed to
                        // UploadFilesToStorage; for "$/a1" this yields "a1".
                        var fileId = x.Id.Substring(2);
                      
                        // Two ids that differ only in the first two characters would map to the
                        // same key, and Add would throw.
                        idByteArrayMapping.Add(fileId, bytes);
                    }
                });

                return idByteArrayMapping;
            }
        }

        /// <summary>
        /// Deletes an object from local storage.
        /// </summary>
        /// <param name="documentId">
        /// The document identifier of the local document store.
        /// </param>
        /// <param name="key">
        /// The key to identify which object to delete in the given local document.
        /// </param>
        /// <returns>
        /// True if the object was deleted, false otherwise.
        /// </returns>
        public bool DeleteObject(string documentId, BsonValue key)
        {
            using (var db = GetDataBase())
            {
                var objects = db.GetCollection(documentId);
                return objects.Delete(key);
            }
        }
  
        /// <summary>
        /// Deletes a file from local data store.
        /// </summary>
        /// <param name="filePath">
        /// The path to the file to remove from local storage.
        /// </param>
        /// <returns>
        /// True if the file was deleted, false otherwise.
        /// </returns>
        public bool DeleteFile(string filePath)
        {
            using (var db = GetDataBase())
            {
                // The caller passes the bare id; the prefix is added here to match how files were
                // uploaded.
                return db.FileStorage.Delete(LocalFileStoragePathPrefix + filePath);
            }
        }

        /// <summary>
        /// The start of every file id under the directory, so that a directory whose name merely
        /// contains this path does not match.
        /// </summary>
        private static string DirectoryPrefix(string directoryPath)
        {
            return LocalFileStoragePathPrefix + directoryPath.TrimEnd('/') + "/";
        }
        
        /// <summary>
        /// Returns objects from a local document store.
        /// Takes an expression parameter to go up against a LiteDB collection, 
        /// your expression must be a valid lambda expression against the given
        /// referenced object i.e. ( obj => obj.TestId = 1 )
        /// </summary>
        /// <param name="documentId">
        /// The name of the document to search against.
        /// </param>
        /// <param name="expression">
        /// A lamda expression to filter the returned objects from the document.
        /// </param>
        /// <returns>
        /// Objects contained within the local document store as per the given expression.
        /// </returns>
        public List<T> GetObjects<T>(string documentId, Func<T,bool> expression)
        {
            using (var db = GetDataBase())
            {
                var storedObjects = db.GetCollection<T>(documentId);
                // Every document is loaded and filtered in memory, so a null expression returns
                // the whole collection.
                var foundObjects = storedObjects.FindAll();
                
                return expression != null
                     ? foundObjects.Where(expression).ToList()
                     : foundObjects.ToList();
            }
        }
     
        /// <summary>
        /// Returns a single object from local storage given its stored
        /// document ID and its primary key.
        /// </summary>
        /// <param name="documentId">
        /// The name of the local document holding the object to find.
        /// </param>
        /// <param name="primaryKey">
        /// The primary key of the object to find.
        /// </param>
        /// <returns>
        /// The object found in local storage at the given document name
        /// as identified by the given primary key.
        /// </returns>
        public T GetObjectById<T>(string documentId, BsonValue primaryKey)
        {
            using (var db = GetDataBase())
            {
                var storedObjects = db.GetCollection<T>(documentId);
                var foundObject = storedObjects.FindById(primaryKey);
                return foundObject;
            }
        }

        /// <summary>
        /// Stores a document based store of key, value pairs for the calling client.
        /// *** A given collection can contain multiple documents. ***
        /// For example preferences can be a collection id with a key, value set such as 'devId','AH123'
        /// 'preferences.' is the parent document containing the key, value pair such as 
        /// 'devId','AH123'.
        /// </summary>
        /// <param name="mainId">
        /// The ID of the document to save to local storage.
        /// </param>
        /// <param name="valueKey">
        /// The identifyer of the given value i.e. 'devId' above.
        /// </param>
        /// <param name="stringToSave">
        /// The value to save to disk as recalled by the given value key.
        /// </param>
        public void SetString(string mainId, string valueKey, string stringToSave)
        {
            // Exceptions are written to the console and rethrown, so callers still see them.
            try
            {
                // Guard clause if not initalized do not proceed, calling
                // code us not logged in and this process is not supported.
                if (!_isInitialized) return;

                using (var db = GetDataBase())
                {
                    // Get a document-based collection of the given ID (ex. "Auth").
                    var testCollection = db.GetCollection(mainId);
                    
                    // Get all the documents within the given collection.
                    var allDocuments = testCollection.FindAll();
                    
                    // Grab all the documents with the given key.
                    var keyDocuments = allDocuments.Where(i => i.Keys.Contains(valueKey));
                    
                    //remove the existing documents from local storage
                    foreach (var key in keyDocuments)
                    {
                        var id = key["_id"];
                        
                        // Each delete is committed on its own, so a failure part-way can leave
                        // some old values removed and the new one not yet inserted.
                        db.BeginTrans();
                        testCollection.Delete(id);
                        db.Commit();
                    }

                    // Create a new bson document to insert.
                    var newDocument = new BsonDocument { { valueKey, stringToSave} };
                    db.BeginTrans();
                    testCollection.Insert(newDocument);
                    db.Commit();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Check if the document has been saved to the local data store
        /// returns true if exists else false
        /// </summary>
        /// <param name="mainId">
        /// The ID of the document to retrieve from the local data store.
        /// </param>
        /// <param name="valueKey">
        /// The specific key to parse for from within the document.
        /// </param>
        /// <returns>
        /// The true if document exists else false.
        /// </returns>
        public bool CheckIfDocumentExists(string mainId, string valueKey)
        {
            using (var db = GetDataBase())
            {
                var collection = db.GetCollection(mainId);
                var allDocuments = collection.FindAll();
                // This method does not check initialization and throws through GetDataBase when
                // the store is not set up.
                return allDocuments != null && allDocuments.Any(c => c.Keys.Contains(valueKey));
            }
        }
    }
}

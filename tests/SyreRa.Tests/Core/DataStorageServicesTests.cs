/*
 * Tests DataStorageServices on a LiteDB file in the temp data folder that CoreParts sets up, with
 * a local API answering requests. Each test signs in as user 7, opens that user's store, then
 * retrieves a document or stores files and checks what can be read back. Tests go offline by
 * switching the test connectivity off and then updating the app status, so the next Retrieve reads
 * the saved copy.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Responses.Comments;
using Xunit;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// DataStorageServices over a real LiteDB file: what is fetched is kept for offline reads, and
    /// a 401 wipes the kept copy.
    /// </summary>
    [Collection("Core")]
    public class DataStorageServicesTests
    {
        /// <summary>
        /// Builds a new document on each call. The fixed DocumentId lets a later retrieve find the
        /// copy an earlier one saved, and the retrieval task sends its request to the local API
        /// through HttpHelper.
        /// </summary>
        static DocumentBase ProjectInfoDocument(CoreParts core) => new DocumentBase
        {
            DocumentId = "projectInfoDocument_5",
            DocumentKey = "ProjectInfo",
            RetrievalTask = () => core.Http.SendRequest<BaseRequest>(core.Http.GetBaseRequest<BaseRequest>(), "Projects/GetProjectInfo")
        };

        [Fact]
        public async Task FetchedDocumentIsSavedAndReadBackOffline()
        {
            using var core = new CoreParts();
            core.SignIn();
            Assert.True(core.OpenLocalStore());
            // The store file name ends with user id 7, the id both SignIn and OpenLocalStore use.
            Assert.True(File.Exists(Path.Combine(core.DataFolder, "AppDBHolder", "FieldMobileDB_7")));
            core.Api.Answer = path => (200, "{\"ProjectName\":\"Kitchen\"}", null);

            var fetched = await core.DataStorage.Retrieve(ProjectInfoDocument(core));
            // Connectivity is switched off and then the app status is updated from it, so the next
            // Retrieve runs offline.
            core.Connectivity.IsConnected = false;
            await core.AppStatus.UpdateAppStatusAsync(core.Auth);
            var readBack = await core.DataStorage.Retrieve(ProjectInfoDocument(core));

            Assert.Equal("{\"ProjectName\":\"Kitchen\"}", fetched.RawContent);
            Assert.True(readBack.IsLocalDataAvailable);
            Assert.Equal("{\"ProjectName\":\"Kitchen\"}", readBack.RawContent);
            // A single request in total shows the second retrieve was answered from the store, not
            // from the API.
            Assert.Single(core.Api.Requests);
        }

        [Fact]
        public async Task UnauthorizedAnswerDeletesTheSavedCopy()
        {
            using var core = new CoreParts();
            core.SignIn();
            Assert.True(core.OpenLocalStore());
            core.Api.Answer = path => (200, "{\"ProjectName\":\"Kitchen\"}", null);
            await core.DataStorage.Retrieve(ProjectInfoDocument(core));

            // From here on the API refuses with 401 and an empty body.
            core.Api.Answer = path => (401, string.Empty, null);
            var refused = await core.DataStorage.Retrieve(ProjectInfoDocument(core));
            core.Connectivity.IsConnected = false;
            await core.AppStatus.UpdateAppStatusAsync(core.Auth);
            var readBack = await core.DataStorage.Retrieve(ProjectInfoDocument(core));

            Assert.True(refused.DidRetrievalTaskFailed);
            Assert.Equal(string.Empty, refused.RawContent);
            // After the 401, no saved copy remains for the offline read.
            Assert.False(readBack.IsLocalDataAvailable);
        }

        [Fact]
        public async Task StoringADirectorysFilesAgainKeepsThoseOfADirectoryWhosePathStartsTheSame()
        {
            using var core = new CoreParts();
            core.SignIn();
            Assert.True(core.OpenLocalStore());
            static List<FileAttachment> Files(string task) => new List<FileAttachment>
            {
                new FileAttachment { FileAttachmentName = "plan.jpg", DataArray = new byte[] { 1 }, ThumbnailDataArray = new byte[] { 2 }, LocalMainFileStoragePath = $"main/{task}/plan.jpg", LocalThumbnailStoragePath = $"thumbs/{task}/plan.jpg" }
            };

            // "main/1" is a prefix of "main/12", so storing "main/1" second checks that only its
            // own files are replaced and that "main/12/plan.jpg" survives.
            await core.DataStorage.UploadFilesToStorage(Files("12"), "main/12", "thumbs/12");
            await core.DataStorage.UploadFilesToStorage(Files("1"), "main/1", "thumbs/1");

            Assert.Equal(new[] { "main/12/plan.jpg" }, core.DataStorage.GetFiles("main/12").Keys);
            Assert.Equal(new[] { "main/1/plan.jpg" }, core.DataStorage.GetFiles("main/1").Keys);
        }
    }
}

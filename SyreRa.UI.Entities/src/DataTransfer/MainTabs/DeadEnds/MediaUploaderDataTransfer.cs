using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.DeadEnds
{
    /// <summary>
    /// Data transfer object which is passed into the MediaUploaderPage.
    /// </summary>
    public class MediaUploaderDataTransfer
    {
        /// <summary>
        /// The action to perform upon receiving/selecting all files from the loaded page.
        /// </summary>
        public Func<List<FileAttachment>, Task> FilesUploadSuccessfullCallback { get; set; }

        /// <summary>
        /// Required for Message Attachement to Conversation Thread Only. 
        /// Default for others is false.
        /// </summary>
        public bool RequiresCustomPopAfterFileUploads { get; set; } = false;

        /// <summary>
        /// Required for single or multi image uploads.
        /// </summary>        
        public MediaType SelectedMediaType { set; get; }

        /// <summary>
        /// Required for single or multi image uploads.
        /// </summary>        
        public MediaAssociationType SelectedFileAssociationType { set; get; }

        /// <summary>
        /// The project Id to save the images/files against.
        /// </summary>
        public int ProjectId { set; get; }
    }
}

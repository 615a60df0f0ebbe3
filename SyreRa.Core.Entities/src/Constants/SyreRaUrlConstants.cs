/*
 * Format strings for the web portal's pages, as paths relative to the portal root, in three nested
 * groups for client, contractor and partner pages, plus one project page at the top. The {n}
 * placeholders take ids, names or dates in an order that differs between entries, so each must be
 * filled in the order its own placeholders show. string.Format inserts values as given and does no
 * URL encoding.
 */
namespace SyreRa.Core.Entities.Constants
{
    public static class SyreRaUrlConstants
    {
        /// <summary>
        /// Three placeholders: project id, name and status. A name containing '&amp;' or '#' breaks
        /// the query unless it is encoded before formatting. Unlike the other entries, this path
        /// has no folder and no .aspx.
        /// </summary>
        public const string ProjectDetailsPage = "ProjectOverview?projectoid={0}&name={1}&status={2}";

        /// <summary>
        /// Client pages. The three photo entries share one string, as do the two selection-category
        /// entries, and ClientEditToDo and ClientEditWarrantyItem open the same to-do detail page.
        /// </summary>
        public static class ClientUrlConstants
        {
            public const string ClientSchedule = "shared/schedule.aspx?projectoid={0}";
            public const string ClientSelectionCategoriesPickACategory = "shared/selections.aspx?projectoid={0}";
            /// <summary>
            /// The category id comes first here but second in ClientSelectionDetail:
            /// string.Format(ClientSelectionListCategoryName, 5, 12) gives
            /// "shared/selections.aspx?cid=5&amp;projectOID=12".
            /// </summary>
            public const string ClientSelectionListCategoryName = "shared/selections.aspx?cid={0}&projectOID={1}";
            public const string ClientSelectionDetail = "shared/selections.aspx?projectOID={0}&cid={1}";
            public const string ClientSelectionCategories = "shared/selections.aspx?projectoid={0}";
            /// <summary>
            /// Three placeholders, in order: category id, selection id, project id.
            /// </summary>
            public const string ClientMakeChangeChoice = "shared/makeselection.aspx?cid={0}&sid={1}&projectOID={2}";
            public const string ClientChangeOrderList = "shared/approvalslist.aspx?projectoid={0}";
            /// <summary>
            /// Document id first, project second.
            /// </summary>
            public const string ClientChangeOrderDetail = "shared/approvaldocdetail.aspx?id={0}&projectOID={1}";
            public const string ClientFilesPick = "shared/files.aspx?projectoid={0}";
            public const string ClientPhotosNoLabel = "shared/files.aspx?photo=1&projectoid={0}";
            public const string ClientPhotosPickALabel = "shared/files.aspx?photo=1&projectoid={0}";
            public const string ClientPhotoListLabelName = "shared/files.aspx?photo=1&projectoid={0}";
            /// <summary>
            /// File id first, project second.
            /// </summary>
            public const string ClientPhotoFileName = "shared/showPhoto.aspx?fileOID={0}&projectOID={1}";
            public const string ClientSelectPhotos = "shared/uploadphoto.aspx?projectOID={0}";
            public const string ClientToDoListOpen = "shared/todolist.aspx?projectoid={0}";
            public const string ClientEditToDo = "shared/tododetail.aspx?id={0}&projectOID={1}";
            public const string ClientMessages = "shared/messages.aspx?projectoid={0}";
            /// <summary>
            /// c=True is fixed here, whereas the contractor version of this page passes c=False.
            /// </summary>
            public const string ClientNewMessage = "shared/addmessage.aspx?projectOID={0}&c=True";
            public const string ClientQuestionList = "shared/questionlist.aspx?projectoid={0}";
            public const string ClientQuestionDetail = "shared/questiondetail.aspx?projectOID={0}&id={1}";
            public const string ClientJobLogListFifteenDays = "shared/jobloglist.aspx?projectoid={0}";
            /// <summary>
            /// A DateTime passed straight into {0} is written in the current culture's default
            /// format and is not URL-encoded. Passing the date already formatted as a string gives
            /// the caller control of that text.
            /// </summary>
            public const string ClientJobLogDetail = "shared/addjoblog.aspx?logDate={0}&projectOID={1}";
            public const string ClientWarrantyListOpenItems = "shared/warrantylist.aspx?projectoid={0}";
            public const string ClientEditWarrantyItem = "shared/tododetail.aspx?id={0}&projectOID={1}";
            public const string ClientAddComment = "shared/addcomment.aspx?projectoid={0}";
            public const string ClientAddWarrantyItem = "shared/addwarranty.aspx?projectOID={0}";
        }

        /// <summary>
        /// Contractor pages. ContractorTaskPage, ContractContactList, ContractorTimeClock,
        /// ContractorTimeClockIn and ContractorCeoDashboard take no arguments, and many entries
        /// reuse the shared/ pages of the client group.
        /// </summary>
        public static class ContractorUrlConstants
        {
            public const string ContractorTaskPage = "contractor/activitymanager.aspx";
            public const string ContractContactList = "contractor/contactlist.aspx";
            public const string ContractorContactDetail = "contractor/contactdetail.aspx?id={0}";
            public const string ContractorTimeClock = "contractor/ManageTimesheetsMobile.aspx";
            public const string ContractorTimeClockIn = "contractor/TimeSheetClockIn.aspx";
            /// <summary>
            /// ted fills the first placeholder and cuid the second.
            /// </summary>
            public const string ContractorTimeClockOut = "/contractor/TimeSheetClockOut.aspx?ted={0}&cuid={1}";
            public const string ContractorTimeEntry = "ViewTimeEntry.aspx?ted={0}";
            public const string ContractorSchedule = "shared/schedule.aspx?projectoid={0}";
            /// <summary>
            /// The placeholders are reversed against their position in the text: {0} is the project
            /// and {1} the task id, so string.Format(ContractorScheduleTaskDetail, 12, 5) gives
            /// "contractor/SchDetail.aspx?id=5&amp;projectOID=12".
            /// </summary>
            public const string ContractorScheduleTaskDetail = "contractor/SchDetail.aspx?id={1}&projectOID={0}";
            public const string ContractorSelectionCategories = "shared/selections.aspx?projectoid={0}";

            /// <summary>
            /// Project id first, then calendar date; the date is inserted as its ToString text, as
            /// with the job log pages.
            /// </summary>
            public const string ScheduleCalendarPageUrl = "shared/schedulecalendar.aspx?projectoid={0}&calDate={1}";

            public const string ContractorSelectionList = "shared/selections.aspx?cid={0}&projectOID={1}";
            /// <summary>
            /// Takes sid where the client and partner detail pages take cid.
            /// </summary>
            public const string ContractorSelectionDetail = "shared/selections.aspx?projectOID={0}&sid={1}";
            public const string ContractorMakeChangeChoice = "shared/makeselection.aspx?cid={0}&sid={1}&projectOID={2}";
            public const string ContractorChangeOrderList = "shared/approvalslist.aspx?projectoid={0}";
            public const string ContractorChangeOrderDetail = "shared/approvaldocdetail.aspx?id={0}&projectOID={1}";
            public const string ContractorFiles = "shared/files.aspx?projectoid={0}";
            public const string ContractorPhotos = "shared/files.aspx?photo=1&projectoid={0}";
            public const string ContractorPhotoList = "shared/files.aspx?photo=1&projectoid={0}";
            public const string ContractorPhotoDisplay = "shared/ShowNativeMobilePhoto.aspx?projectoid={0}&fileoid={1}";
            public const string ContractorPhotoFileName = "shared/ShowPhoto.aspx?fileOID={0}&projectOID={1}";
            /// <summary>
            /// Three placeholders: project id, then the return value, then lid.
            /// </summary>
            public const string ContractorSelectPhotos = "shared/uploadphoto.aspx?projectOID={0}&return={1}&lid={2}";
            /// <summary>
            /// Project id first, then pid.
            /// </summary>
            public const string ContractorUploadPhotoToPublishTask = "shared/uploadphoto.aspx?projectOID={0}&pid={1}";
            public const string ContractorToDoList = "shared/todolist.aspx?projectoid={0}";
            /// <summary>
            /// As in ContractorScheduleTaskDetail, {0} is the project and {1} the to-do id;
            /// ContractorAddToDo uses the same page without an id.
            /// </summary>
            public const string ContractorEditToDo = "contractor/addtodo.aspx?id={1}&projectOID={0}";
            public const string ContractorAddToDo = "contractor/addtodo.aspx?projectOID={0}";
            public const string ContractorMessages = "shared/messages.aspx?projectoid={0}";
            public const string ContractorNewMessage = "shared/addmessage.aspx?projectOID={0}&c=False";
            public const string ContractorQuestionList = "shared/questionlist.aspx?projectoid={0}";
            public const string ContractorQuestionDetail = "shared/questiondetail.aspx?projectOID={0}&id={1}";
            public const string ContractorJobLogListPastFifteenDays = "shared/jobloglist.aspx?projectoid={0}";
            public const string ContractorJobLogDetail = "shared/addjoblog.aspx?logDate={0}&projectOID={1}";
            /// <summary>
            /// Project id first, then log date.
            /// </summary>
            public const string ContractorEditWeatherDetail = "contractor/addjoblogweather.aspx?projectOID={0}&logDate={1}";
            /// <summary>
            /// The flags and notes pages both take project id, job log id and log date, in that
            /// order.
            /// </summary>
            public const string ContractorEditFlagsDetail = "contractor/Editjoblogflag.aspx?projectOID={0}&joblogOID={1}&logDate={2}";
            public const string ContractorEditJobNotes = "contractor/addjoblognote.aspx?projectOID={0}&joblogOID={1}&logDate={2}";
            public const string ContractorWarrantyList = "shared/warrantylist.aspx?projectoid={0}";
            /// <summary>
            /// Project in {0} and warranty item id in {1}; ContractorAddWarrantyItem opens the same
            /// page without an id.
            /// </summary>
            public const string ContractorEditWarrantyItem = "shared/addwarranty.aspx?id={1}&projectOID={0}";
            public const string ContractorAddWarrantyItem = "shared/addwarranty.aspx?projectOID={0}";
            public const string ContractorAddComment = "shared/addcomment.aspx?projectoid={0}";
            public const string ContractorProjectInfo = "shared/ProjectInfo.aspx?projectoid={0}";
            /// <summary>
            /// Contact id first, then activity id.
            /// </summary>
            public const string ContractorContactActivityDetail = "contractor/contactactivity.aspx?contactid={0}&activityid={1}";
            public const string ContractorShowNativePhoto = "shared/ShowNativeMobilePhoto.aspx?projectOID={0}&fileOID={1}";
            /// <summary>
            /// No .aspx page and no placeholders; appType=mobile is fixed in the query.
            /// </summary>
            public const string ContractorCeoDashboard = "co/dashboard?appType=mobile";
        }

        /// <summary>
        /// Partner pages. PartnerEditToDo and PartnerEdit are the same string, as are the three
        /// photo entries.
        /// </summary>
        public static class PartnerUrlConstants
        {
            public const string PartnerSchedule = "shared/schedule.aspx?projectoid={0}";
            /// <summary>
            /// returnUrl=schlist is fixed. As in the contractor detail page, {0} is the project and
            /// {1} the task id.
            /// </summary>
            public const string PartnerScheduleDetail = "partner/PartnerSchDetail.aspx?returnUrl=schlist&id={1}&projectOID={0}";
            public const string PartnerSelectionCategories = "shared/selections.aspx?projectoid={0}";
            public const string PartnerSelectionList = "shared/selections.aspx?cid={0}&projectOID={1}";
            public const string PartnerSelectionDetail = "shared/selections.aspx?projectOID={0}&cid={1}";
            public const string PartnerFilesPickLabel = "shared/files.aspx?projectoid={0}";
            public const string PartnerPhotosProject = "shared/files.aspx?photo=1&projectoid={0}";
            public const string PartnerPhotos = "shared/files.aspx?photo=1&projectoid={0}";
            public const string PartnerPhotoList = "shared/files.aspx?photo=1&projectoid={0}";
            public const string PartnerPhotoFileName = "shared/ShowPhoto.aspx?fileOID={0}&projectOID={1}";
            public const string PartnerEditToDo = "shared/tododetail.aspx?id={0}&projectOID={1}";
            public const string PartnerWarrantyList = "shared/warrantylist.aspx?projectoid={0}";
            public const string PartnerEdit = "shared/tododetail.aspx?id={0}&projectOID={1}";
            public const string PartnerAddComment = "shared/addcomment.aspx?projectoid={0}";
            /// <summary>
            /// Takes the project id in {0}; apart from PartnerScheduleDetail, it is the only entry
            /// under partner/.
            /// </summary>
            public const string PartnerOpenWorkItems = "partner/WorkItemList.aspx?projectoid={0}";
        }
    }
}

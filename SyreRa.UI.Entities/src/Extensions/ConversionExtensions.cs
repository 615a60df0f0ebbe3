/*
 * Maps core response and shared types onto the selectable display models that pickers and lists
 * bind to. Some conversions run the AutoMapper mapping first and then overwrite selected fields,
 * so those assignments win over any mapping profile. Others build the model directly from the
 * source properties. Both user conversions share one rule: contact users keep a None confirmation
 * state, and every other user is marked Confirmed or Unconfirmed.
 */
using SyreRa.Components.DisplayModels;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.Core.Entities.Shared.TaskAssignments;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;

namespace SyreRa.UI.Entities.Extensions
{
    public static class ConversionExtensions
    {
        /// <summary>
        /// Converts every item in order. When isNoneTypeAllowed is true, it appends one translated
        /// None entry with TypeId -8888 at the end, so three input items give four entries with
        /// None last.
        /// </summary>
        public static List<SelectableItemDisplayModel> ConvertToDisplayList(this IEnumerable<GenericListItem> genericList, IMapper mapper, bool isNoneTypeAllowed = true)
        {
            var list = genericList.Select(l => ConvertToDisplayModel(l, mapper)).ToList();
            if (isNoneTypeAllowed)
            {
                list.Add(new SelectableItemDisplayModel()
                {
                    Description = TranslateExtension.GetValue("None", false, false),
                    TypeId = -8888
                });
            }
            return list;
        }

        public static SelectableItemDisplayModel ConvertToDisplayModel(this GenericListItem item, IMapper mapper, string groupName = "", bool isSelected = false)
        {
            // The mapper result is then overridden: IsSelected and GroupName come from the
            // arguments, and TypeId is always set from ItemId.
            var displayModel = mapper.Map<GenericListItem, SelectableItemDisplayModel>(item);
            displayModel.IsSelected = isSelected;
            displayModel.GroupName = groupName;
            displayModel.TypeId = item.ItemId;
            return displayModel;
        }

        public static SelectableItemDisplayModel ConvertToDisplayModel(this MappedType type, string groupName = "")
        {
            return new SelectableItemDisplayModel()
            {
                TypeId = type.Id,
                Description = type.Description,
                IsSelected = false,
                GroupName = groupName
            };
        }

        public static BudgetActualDisplayModel ConvertToDisplayModel(this BudgetActual actual, IMapper mapper, string dateFormat)
        {
            var displayModel = mapper.Map<BudgetActual, BudgetActualDisplayModel>(actual);
            // Replaces the mapped TransactionDate with the source value passed through
            // Convert.ToDateTime and formatted with dateFormat. A string that Convert cannot parse
            // throws a FormatException.
            displayModel.TransactionDate = System.Convert.ToDateTime(actual.TransactionDate).ToString(dateFormat);
            return displayModel;
        }

        /// <summary>
        /// GroupName is the project's Status rendered with ToString, so projects group under their
        /// status name.
        /// </summary>
        public static SelectableItemDisplayModel ConvertToDisplayModel(this ProjectBasicInfo project, bool isSelected = false)
        {
            return new SelectableItemDisplayModel()
            {
                Description = project.Name,
                IsSelected = isSelected,
                TypeId = project.ProjectId,
                GroupName = project.Status.ToString()
            };
        }


        public static SelectableUserDisplayModel GetSelectableUserDisplayModel(this TaskAssignment assignableUser, bool isSelected = false)
        {
            var displayModel = new SelectableUserDisplayModel()
            {
                Description = assignableUser.DisplayName,
                ThumbnailUrl = assignableUser.AssigneeThumbnail,
                AvatarText = assignableUser.AvatarText,
                ConfirmationType = ScheduleTaskAssigneeConfirmationType.None,
                IsSelected = isSelected,
                TypeId = assignableUser.AssigneeUserId,
                AssigneeId = assignableUser.AssigneeOId
            };
            // Contacts return here with ConfirmationType still None; only non-contact assignees
            // get a confirmation state from IsConfirmed.
            if (assignableUser.AssigneeType == UserType.Contact)
            {
                return displayModel;
            }

            displayModel.ConfirmationType = assignableUser.IsConfirmed ? ScheduleTaskAssigneeConfirmationType.Confirmed : ScheduleTaskAssigneeConfirmationType.Unconfirmed;
            return displayModel;
        }

        /// <summary>
        /// Same conversion for AssignableUser, with ThumbnailUrl taken from PhotoName and TypeId
        /// from UserOId. A non-empty groupName is used as given. An empty one becomes "Assigned"
        /// for a selected user and stays empty otherwise, so an empty groupName with isSelected
        /// true yields "Assigned".
        /// </summary>
        public static SelectableUserDisplayModel GetSelectableUserDisplayModel(this AssignableUser assignableUser, bool isSelected = false, string groupName = "")
        {
            var displayModel = new SelectableUserDisplayModel()
            {
                Description = assignableUser.DisplayName,
                ThumbnailUrl = assignableUser.PhotoName,
                AvatarText = assignableUser.AvatarText,
                ConfirmationType = ScheduleTaskAssigneeConfirmationType.None,
                IsSelected = isSelected,
                TypeId = assignableUser.UserOId,
                AssigneeId = assignableUser.AssigneeOId,
                GroupName = groupName == string.Empty ? (isSelected ? "Assigned" : string.Empty) : groupName
            };
            if (assignableUser.CoConUserType == UserType.Contact)
            {
                return displayModel;
            }

            displayModel.ConfirmationType = assignableUser.IsConfirmed ? ScheduleTaskAssigneeConfirmationType.Confirmed : ScheduleTaskAssigneeConfirmationType.Unconfirmed;
            return displayModel;
        }



    }
}

/*
 * Builds one AutoMapper mapper that converts between service-layer contact, list-item,
 * opportunity, budget-actual and purchase-order objects and their UI display models, with most
 * pairs mapped in both directions. A caller passes a MapperConfigurationExpression to Initialize,
 * which registers every map on it, compiles it into a MapperConfiguration and stores the resulting
 * IMapper in Mapper. Reset clears Mapper, so Initialize must run again before Mapper can be used.
 * Some maps rename or ignore members, and the full-contact maps copy phone numbers after mapping
 * through extension methods.
 */
using System.Collections.Generic;
using AutoMapper;
using AutoMapper.Configuration;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Interfaces.Mapping;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Entities.Responses.Contacts;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Responses.Projects.Financials;
using SyreRa.Core.Entities.Responses.Projects.PurchaseOrders;
using SyreRa.Core.Entities.Shared;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.DisplayModels.Projects.Financials;
using SyreRa.UI.Entities.Extensions;

namespace SyreRa.UI.Entities.Mapping
{
    public class Automap : IAutomap
    {
        /// <summary>
        /// Null until Initialize finishes and again after Reset; callers must check it or call
        /// Initialize first.
        /// </summary>
        public IMapper Mapper { get; private set; }

        /// <summary>
        /// Every CreateMap call must come before the MapperConfiguration is built near the end,
        /// since maps added to cfg later are not part of this Mapper.
        /// </summary>
        public void Initialize(MapperConfigurationExpression cfg)
        {
            #region PhoneNumberDisplayModel
            cfg.CreateMap<ContactPhoneNumber, PhoneNumberDisplayModel>().ReverseMap();
            #endregion PhoneNumberDisplayModel

            #region FullContactDisplayModel

            // The contractor-prefixed type fields are renamed to ContactTypeId and
            // ContactTypeName, while address, both emails and phone numbers are ignored, so they
            // keep whatever value the new destination already holds.
            cfg.CreateMap<ContactWithDetails, FullContactDisplayModel>()
                .ForMember(dest => dest.ContactTypeId, src => src.MapFrom(x => x.ContractorContactTypeId))
                .ForMember(dest => dest.ContactTypeName, src => src.MapFrom(x => x.ContractorContactTypeName))
                .ForMember(dest => dest.Address, src => src.Ignore())
                .ForMember(dest => dest.PrimaryEmail, src => src.Ignore())
                .ForMember(dest => dest.SecondaryEmail, src => src.Ignore())
                .ForMember(dest => dest.PhoneNumbers, src => src.Ignore());

            // Same renames and ignored members as the display-model map, with FullContact as the
            // target.
            cfg.CreateMap<ContactWithDetails, FullContact>()
                .ForMember(dest => dest.ContactTypeId, src => src.MapFrom(x => x.ContractorContactTypeId))
                .ForMember(dest => dest.ContactTypeName, src => src.MapFrom(x => x.ContractorContactTypeName))
                .ForMember(dest => dest.Address, src => src.Ignore())
                .ForMember(dest => dest.PrimaryEmail, src => src.Ignore())
                .ForMember(dest => dest.SecondaryEmail, src => src.Ignore())
                .ForMember(dest => dest.PhoneNumbers, src => src.Ignore());

            // Runs after member mapping, so phones are filled by CopyContactPhones from the
            // display model's PhoneNumbers.
            cfg.CreateMap<FullContactDisplayModel, FullContact>().AfterMap((src, dest) => { dest.CopyContactPhones(src.PhoneNumbers); });

            // AddRange appends to the destination list, so PhoneNumbers must already be non-null
            // on the display model, and numbers already in that list are kept alongside the new
            // ones.
            cfg.CreateMap<FullContact, FullContactDisplayModel>().AfterMap((src, dest) => { dest.PhoneNumbers.AddRange(src.GetContactPhones()); });
            #endregion FullContactDisplayModel

            // Renames the list-item members, so an item with ItemId 3 and ItemText "Open" becomes
            // TypeId 3 and Description "Open".
            cfg.CreateMap<GenericListItem, SelectableItemDisplayModel>()
                .ForMember(dest => dest.TypeId, opts => opts.MapFrom(src => src.ItemId))
                .ForMember(dest => dest.Description, opts => opts.MapFrom(src => src.ItemText));
            // The reverse direction is declared explicitly with the same two renames, taking
            // TypeId back to ItemId and Description back to ItemText.
            cfg.CreateMap<SelectableItemDisplayModel, GenericListItem>()
           .ForMember(dest => dest.ItemId, opts => opts.MapFrom(src => src.TypeId))
           .ForMember(dest => dest.ItemText, opts => opts.MapFrom(src => src.Description));

            //Contact Models & Mappings ***************************************
            cfg.CreateMap<AddressDisplayModel, Address>().ReverseMap();

            //UI Objects to Service Objects
            cfg.CreateMap<ContactOpportunityDisplayModel, ContactOpportunity>()
            .ForMember(dest => dest.LeadStageId, opts => opts.MapFrom(src => src.LeadStage.TypeId))
            .ForMember(dest => dest.LeadSourceId, opts => opts.MapFrom(src => src.LeadSource.TypeId))
            .ForMember(dest => dest.OwnedByUserId, opts => opts.MapFrom(src => src.Owner.TypeId))
            .ForMember(dest => dest.ProjectTypeId, opts => opts.MapFrom(src => src.ProjectType.TypeId))
            .ForMember(dest => dest.AssociatedProject, opts => opts.MapFrom(src => src.OpportunityProject))
            .ForMember(dest => dest.LeadRatingId, opts => opts.MapFrom(src => src.LeadRating.TypeId));

            //Service Objects to UI Objects
            cfg.CreateMap<ContactOpportunity, ContactOpportunityDisplayModel>()
            .ForPath(dest => dest.LeadStage.TypeId, opts => opts.MapFrom(src => src.LeadStageId))
            .ForPath(dest => dest.LeadSource.TypeId, opts => opts.MapFrom(src => src.LeadSourceId))
            .ForPath(dest => dest.Owner.TypeId, opts => opts.MapFrom(src => src.OwnedByUserId))
            .ForPath(dest => dest.ProjectType.TypeId, opts => opts.MapFrom(src => src.ProjectTypeId))
            .ForPath(dest => dest.OpportunityProject, opts => opts.MapFrom(src => src.AssociatedProject))
            .ForPath(dest => dest.LeadRating.TypeId, opts => opts.MapFrom(src => src.LeadRatingId));


			// The display model uses shorter names, so the cost type display name, accounting
			// document number and accounting vendor name are each mapped by hand.
			cfg.CreateMap<BudgetActual, BudgetActualDisplayModel>()
   .ForMember(dest => dest.CostType, opts => opts.MapFrom(src => src.CostTypeDisplayName))
   .ForMember(dest => dest.ReferenceNumber, opts => opts.MapFrom(src => src.AccountingSystemDocumentNumber))
   .ForMember(dest => dest.VendorName, opts => opts.MapFrom(src => src.AccountingSystemVendorName));


			// Mirrors the renames above so an edited display model maps back onto the same
			// BudgetActual members.
			cfg.CreateMap<BudgetActualDisplayModel, BudgetActual>()
	  .ForMember(dest => dest.CostTypeDisplayName, opts => opts.MapFrom(src => src.CostType))
	  .ForMember(dest => dest.AccountingSystemDocumentNumber, opts => opts.MapFrom(src => src.ReferenceNumber))
	  .ForMember(dest => dest.AccountingSystemVendorName, opts => opts.MapFrom(src => src.VendorName));

			// No member options are given, so only members whose names match in both types are
			// mapped; this map is one-way.
			cfg.CreateMap<PurchaseOrderDetails, PurchaseOrderBasicInfo>();
               // Builds the configuration from everything registered on cfg above.
               var mapper = new MapperConfiguration(cfg);
            Mapper = mapper.CreateMapper();
        }
        public void Reset()
        {
            // After this, Mapper is unusable until Initialize is called again with a configuration
            // expression.
            Mapper = null;
        }
    }
}

/*
 * Declares what an add/edit purchase order page's view model exposes on top of IMobilePage. That
 * is a group of settable UI-state flags plus the purchase order being added or edited.
 * AddEditPurchaseOrdersPage uses this interface as its generic model type.
 */
using SyreRa.ClientServices.DependencyServices.Location;
using SyreRa.Components.Reactives;
using SyreRa.Core.Entities.MobileDataObjects.DataObjects;
using SyreRa.Core.Entities.MobileDataObjects.Queryable;
using SyreRa.UI.Entities.Interfaces.Common;
using DataObjects = SyreRa.Core.Entities.DataObjects.Modifications;
using DataObjectUtilities = SyreRa.Core.Entities.DataObjects.Modifications.Utilities;
using MobileDataObjects = SyreRa.Core.Entities.MobileDataObjects;
using SyncObjects = SyreRa.Core.Entities.MobileDataObjects.SyncObjects;
using DomainObjects = SyreRa.Core.Entities.DomainObjects;
using DomainObjectUtilities = SyreRa.Core.Entities.DomainObjects.Utilities;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.PurchaseOrders {
    public interface IAddEditPurchaseOrderPageViewModel : IMobilePage {
		bool IsOverlayVisible { get; set; }
		bool IsWorking { get; set; }

        bool IsRefreshing{ get; set; }
        bool IsEditing { get; set; }
        bool CanPublish { get; set; }
        bool ShouldSaveOnDisappearing { get; set; }
        bool IsDropdownOpen { get; set; }

        /// <summary>
        /// The purchase order is settable as a whole, so an implementer can replace the edited
        /// order outright as well as change its members.
        /// </summary>
        IAddEditPurchaseOrderViewModel PurchaseOrder { get; set; }
	}
}

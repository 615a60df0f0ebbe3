/*
 * Describes one line on a purchase order: cost code, variance code, unit of measure, description,
 * quantity, unit cost, total and display order. Total is stored as sent, and nothing here
 * multiplies Quantity by UnitCost.
 */
using System;
using System.Runtime.Serialization;

namespace SyreRa.Core.Entities.Responses.Projects.PurchaseOrders
{
    public class PurchaseOrderLineItem
    {
        [DataMember]
        public int ContractorUnitOfMeasureId { get; set; }

        [DataMember]
        public int ContractorVarianceCodeId { get; set; }

        [DataMember]
        public int CostCodeOId { get; set; }

        [DataMember]
        public string CostCodeDisplayName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int DisplayOrder { get; set; }

        [DataMember]
        public int PurchaseOrderLineId { get; set; }

        [DataMember]
        public decimal Quantity { get; set; }

        [DataMember]
        public decimal Total { get; set; }

        [DataMember]
        public decimal UnitCost { get; set; }

        [DataMember]
        public string UnitType { get; set; }

        [DataMember]
        public string VarianceCodeDisplayName { get; set; }

        /// <summary>
        /// IgnoreDataMember keeps this Guid out of serializers that honor that attribute, so a
        /// value set here is not expected to travel in payloads.
        /// </summary>
        [IgnoreDataMember]
        public Guid POLineTempId { get; set; }
    }
}

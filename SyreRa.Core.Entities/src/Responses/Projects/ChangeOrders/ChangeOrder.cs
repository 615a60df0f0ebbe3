/*
 * Summary row for one change order: id, name, total amount, invoice number text and invoice
 * status, plus separate payment status and change order status values.
 */
using SyreRa.Core.Entities.Enums;
using Newtonsoft.Json;

namespace SyreRa.Core.Entities.Responses.Projects.ChangeOrders
{
    public class ChangeOrder
	{
		public decimal TotalAmount { get; set; }
		public int Id { get; set; }
		public string InvoiceNumberInfo { get; set; }
		public InvoiceStatusType InvoiceStatusType { get; set; }
		public string Name { get; set; }
		public ChangeOrderPaymentStatus PaymentStatus { get; set; }
        public ChangeOrderStatusType Status { get; set; }
	}
}

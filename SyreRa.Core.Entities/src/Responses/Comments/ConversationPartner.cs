/*
 * Identifies one conversation partner by its ContractorPartnerOId.
 */
namespace SyreRa.Core.Entities.Responses.Comments
{
    public class ConversationPartner
    {
        public int ContractorPartnerOId { get; set; }
    }
}

/*
 * Builds per-record document ids by joining a private prefix and an id with an underscore, so
 * project 42 gives "projectChangeOrderListDocument_42". The list and approvals ids take a project
 * id and the details id takes a change-order id, and each kind has its own prefix.
 */
namespace SyreRa.Core.Entities.Constants.Repository
{
    public static class ChangeOrderRepositoryConstants
    {
        const string ChangeOrderListDocumentId = "projectChangeOrderListDocument";
        const string ChangeOrderApprovalsDocumentId = "projectChangeOrderApprovalsDocument";
        const string ChangeOrderDetailsDocumentId = "changeOrderDetailsDocument";

        public static string GetProjectChangeOrderListDocumentId(int projectId)
        {
            return string.Format("{0}_{1}", ChangeOrderListDocumentId, projectId);
        }

        public static string GetProjectChangeOrderApprovalsDocumentId(int projectId)
        {
            return string.Format("{0}_{1}", ChangeOrderApprovalsDocumentId, projectId);
        }

        public static string GetChangeOrderDetailsDocument(int changeOrderId)
        {
            return string.Format("{0}_{1}", ChangeOrderDetailsDocumentId, changeOrderId);
        }
    }
}

namespace SyreRa.Core.Entities.Requests.Auth
{
    /// <summary>
    /// Asks for a password reset mail; sent before sign-in, so it carries no user fields.
    /// </summary>
    public class ResetRequest
    {
        public string EmailAddress { get; set; }
    }
}

namespace SyreRa.Core.Entities.Requests.Auth
{
    /// <summary>
    /// Signs a user in with user name (e-mail) and password.
    /// </summary>
    public class ValidateUserRequest
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
    }
}

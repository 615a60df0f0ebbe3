/*
 * Supplies the default controller route prefix that services override.
 */
namespace SyreRa.Core.Services
{
    public class ServiceBase
    {
        protected virtual string ControllerName
        {
            get
            {
                return "CoConMobileApp";
            }
        }
    }
}

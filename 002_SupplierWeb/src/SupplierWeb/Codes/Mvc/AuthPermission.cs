/*
 * Attribute that runs MyGlobalActionFilter, built with services from DI, on marked actions.
 */
using Microsoft.AspNetCore.Mvc;

namespace SupplierWeb.Codes.Mvc
{
    public class AuthPermission : TypeFilterAttribute
    {
        public AuthPermission()
        : base(typeof(MyGlobalActionFilter))
        {
        }
    }
}

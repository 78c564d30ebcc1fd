using Microsoft.AspNetCore.Mvc;
using SupplierWeb.Codes.Mvc;

namespace SupplierWeb.Codes.mvc
{
    public class AuthPermission : TypeFilterAttribute
    {
        public AuthPermission()
        : base(typeof(MyGlobalActionFilter))
        {
        }
    }
}

using System.Security.Claims;
using CoreEntity;
using CoreEntity.Entity;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PublicLibrary;
using PublicLibrary.Model;
using Common;

namespace SupplierWeb.Controllers
{
    public partial class NewGoodsController : BaseController
    {
    }
}

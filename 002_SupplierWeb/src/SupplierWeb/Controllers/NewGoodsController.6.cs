using System.Security.Claims;
using CoreEntity;
using CoreEntity.Entity;
using CoreEntity.Invite;
using CoreEntity.IP;
using CoreEntity.MarketingCenter;
using CoreEntity.User;
using JCSoft.WX.Framework.Sevices;
using JCSoft.WX.Framework.Utilitys;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using PublicLibrary;
using PublicLibrary.Model;
using CoreEntity.PriceSystem;
using CoreEntity.Proc;
using Common;
using PublicLibrary.Service;

namespace SupplierWeb.Controllers
{
    public partial class NewGoodsController : BaseController
    {
    }
}

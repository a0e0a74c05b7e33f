/*
 * Serves the parts catalogue page and a JSON list of products. Parts passes a non-empty search
 * text to the view through ViewBag. GetAllProduct returns the whole product table projected to
 * ProductMgmtList for the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;


using Taps5.Areas.FrontTaps.Models.Lookup;
using System.Net.Mail;
using TapsDataAccess.Model;

using Taps5.Models.Lookup;

using System.Web.Security;

namespace Taps5.Controllers
{
    public class PartsController : Controller
    {

        #region Product
        public ActionResult Parts(string SearchText)
        {

            // SearchText is set only for a non-null, non-empty value, so otherwise the view reads
            // null from ViewBag.
            if(SearchText != null && SearchText != string.Empty && SearchText !="")
                ViewBag.SearchText = SearchText;


            return View();
        }
        public JsonResult GetAllProduct()
        {
            List<ProductMgmtList> plist = new List<ProductMgmtList>();
            using (var db = new TapsEntities())
            {
                // No filter or paging is applied here: every product row is read, and its stock,
                // price, size and weight fields are copied across.
                plist = db.tblProductMgmts.Select(x => new ProductMgmtList
                {
                    id = x.id,
                    Name = x.Name,
                    idComponent = x.idComponent,
                    Description = x.Description,
                    ImageUrl = x.ImageUrl,
                    SKU = x.SKU,
                    SKUImageUrl = x.SKUImageUrl,
                    RegularPrice = x.RegularPrice,
                    SalePrice = x.SalePrice,
                    ManageStock = x.ManageStock,
                    StockQty = x.StockQty,
                    StockStatus = x.StockStatus,
                    AllowBackOrder = x.AllowBackOrder,
                    SoldIndividually = x.SoldIndividually,
                    Warranty = x.Warranty,
                    Condition = x.Condition,
                    Weight = x.Weight,
                    VolumeL = x.VolumeL,
                    VolumeW = x.VolumeW,
                    VolumeH = x.VolumeH,
                    MovingAvgPrice = x.MovingAvgPrice
                }).ToList();


            }

            return Json(plist, JsonRequestBehavior.AllowGet);

        }

       

        #endregion
    }
}

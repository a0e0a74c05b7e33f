/*
 * Serves JSON lookups for a cascading vehicle picker and a filtered, sorted, paged product
 * listing, using the controller's shared TapsEntities context. A make id narrows to its models,
 * and a model id to its trim, engine and transmission combinations. A combination row id narrows
 * to its years, and a year id to trims. FilterLeftMenu builds one query over non-deleted products
 * and adds a Where for each filter the request supplies. It then sets the order, counts the
 * matches and fetches one page with vendor names and a derived workshop price. Every JSON action
 * allows GET, so the client can call them with plain query strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Taps5.Areas.FrontTaps.Models.Lookup;
using Taps5.Models.Lookup;
using TapsDataAccess.Model;

namespace Taps5.Controllers
{
    public class FilterController : Controller
    {
        /// <summary>
        /// One context per controller instance, shared by the actions that use db; GetTotalProduct
        /// opens its own instead.
        /// </summary>
        TapsEntities db = new TapsEntities();
        //
        // GET: /Filter/
        public ActionResult Filter()
        {
            return View();
        }
        /// <summary>
        /// Returns every trim, engine and transmission combination for a model id, with names taken
        /// from the related engine, trim, transmission, model and make rows. An unknown id yields
        /// an empty array. The row id returned here is the id FetchTransmissionYearLst expects.
        /// </summary>
        public JsonResult GetVehicles(int id)
        {
            List<VehicleList> Lst = new List<VehicleList>();
            Lst = db.tblModelTrimEngineTransmissions.Where(x => x.idModel == id).Select(x => new VehicleList
            {
                id = x.id,
                idEngine = x.idEngine,
                idTransmission = x.idTransmission,
                idTrim = x.idTrim,
                EngineName = x.tblEngine.Name,
                TrimName = x.tblTrimMgmt.Trim,
                TransmissionName = x.tblTransmission.Name,
                idMake = x.tblModelMgmt.idMake,
                Make = x.tblModelMgmt.tblMakeMgmt.Make,
                ModelName = x.tblModelMgmt.Name,
                idModel = x.tblModelMgmt.id
            }).ToList();
            return Json(Lst, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Lists the id and name of each model under a make id; no matches gives an empty array.
        /// </summary>
        public JsonResult GetModelDataByMakeId(int id)
        {
            List<ModelMgmtList> Lst = new List<ModelMgmtList>();
            Lst = db.tblModelMgmts.Where(x => x.idMake == id).Select(
                d => new ModelMgmtList
                {
                    id = d.id,
                    Name = d.Name
                }
                ).ToList();
            return Json(Lst, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Takes a combination row id, reads its model, engine and transmission, then finds the
        /// years recorded for that same triple. Trim is not part of the match, so years from any
        /// trim with that engine and transmission are included.
        /// </summary>
        public JsonResult FetchTransmissionYearLst(int id)
        {
            ModelTrimEngineTransList vehicle = new ModelTrimEngineTransList();

            // An id with no matching row leaves vehicle null, and no years are returned.
            vehicle = db.tblModelTrimEngineTransmissions.Where(x => x.id == id).Select(x => new ModelTrimEngineTransList
            {
                idModel = x.idModel,
                idEngine = x.idEngine,
                idTransmission = x.idTransmission,
            }).FirstOrDefault();

            List<ModelTrimEngineTransmissionYearList> Lst = new List<ModelTrimEngineTransmissionYearList>();
            if (vehicle == null)
            {
                return Json(Lst, JsonRequestBehavior.AllowGet);
            }
            // Distinct removes repeated years, since several year rows can share one triple and
            // the same year.
            Lst = db.tblModelTrimEngineTransmissionYears.Where(x => x.idModel == vehicle.idModel && x.idEngine == vehicle.idEngine && x.idTransmission == vehicle.idTransmission).Select(
                d => new ModelTrimEngineTransmissionYearList
                {
                    idYear = d.tblYearMgmt.id,
                    Year = d.tblYearMgmt.Year
                }).Distinct().ToList();
            return Json(Lst, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Returns every trim recorded in any model for the given year id, deduplicated; the query
        /// does not narrow by make or model.
        /// </summary>
        public JsonResult GetAllTrimByYearId(int id)
        {
            List<ModelYearTrimList> Lst = new List<ModelYearTrimList>();
            Lst = db.tblModelTrimEngineTransmissionYears.Where(x => x.idYear == id).Select(
                d => new ModelYearTrimList
                {
                    idTrim = d.tblTrimMgmt.id,
                    TrimName = d.tblTrimMgmt.Trim
                }).Distinct().ToList();
            return Json(Lst, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Each argument is optional, and a null or empty value leaves its filter out. Filters are
        /// added as Where clauses on one query, so they combine with AND. Nothing runs against the
        /// database until Count and ToList.
        /// </summary>
        public JsonResult FilterLeftMenu(
int? page, int? pageSizeNo,
string conditions, string others, bool items, string RM, string To,
string[] ids, int? idMake, int? idModel, int? idYear, int? idTrim, string SearchText, string OrderBy
)
        {
            Dictionary<String, Object> objList = new Dictionary<string, object>();
            List<ProductMgmtList> ProductLst = new List<ProductMgmtList>();

            decimal FromPrice = 0;
            decimal ToPrice = 0;

            // RM and To are the lower and upper price bounds as text, and a non-numeric value
            // makes Convert.ToDecimal throw. Zero means no bound, so a range starting at 0 behaves
            // as if there were no lower limit.
            if (RM != string.Empty)
            {
                FromPrice = Convert.ToDecimal(RM);
            }
            if (To != string.Empty)
            {
                ToPrice = Convert.ToDecimal(To);
            }

            int[] pId = null;
            if (ids != null)
            {
                // Each id must parse as an int, otherwise int.Parse throws a FormatException.
                pId = ids.Select(int.Parse).ToArray();
            }


            var TotalProduct = db.tblProductMgmts.AsQueryable().Where(x => x.IsDeleted == false);
            // Both bounds are inclusive: RM=50 and To=100 keep a SalePrice of exactly 50 or 100.
            // The OrderBy here is replaced by the switch below, which sets the final order.
            if (FromPrice != 0 && ToPrice != 0)
            {
                TotalProduct = TotalProduct.Where(x => x.SalePrice >= FromPrice && x.SalePrice <= ToPrice).OrderBy(x => x.SalePrice);
            }
            else if (FromPrice != 0)
            {
                TotalProduct = TotalProduct.Where(x => x.SalePrice >= FromPrice).OrderBy(x => x.SalePrice);
            }
            else if (ToPrice != 0)
            {
                TotalProduct = TotalProduct.Where(x => x.SalePrice <= ToPrice).OrderBy(x => x.SalePrice);
            }


            if (conditions != "" && conditions != null)
            {
                // Labels arriving from the filter menu are mapped to the short codes stored in
                // Condition. Any other text, including a short code sent directly, is compared as
                // sent.
                string[] FilterCondition = conditions.Split(',');
                for (int i = 0; i < FilterCondition.Length; i++)
                {
                    if (FilterCondition[i] == "Remanufactured Parts (REMAN)")
                    {
                        FilterCondition[i] = "REMAN";
                    }
                    else if (FilterCondition[i] == "Good Quality Used Parts (GQUP)")
                    {
                        FilterCondition[i] = "GQUP";
                    }
                    else if (FilterCondition[i] == "New Part (NP)")
                    {
                        FilterCondition[i] = "NP";
                    }
                    else if (FilterCondition[i] == "Original (NP-Ori)")
                    {
                        FilterCondition[i] = "NP-Ori";
                    }
                    else if (FilterCondition[i] == "Non-Original (NP-Non-Ori)")
                    {
                        FilterCondition[i] = "NP-Non-Ori";
                    }
                }
                TotalProduct = TotalProduct.Where(x => FilterCondition.Contains(x.Condition));
            }


            if (others != "" && others != null)
            {
                // Each comma-separated part must equal a stored category name exactly. No trimming
                // is done, so a space after a comma stops that part from matching.
                string[] FilterOthers = others.Split(',');
                TotalProduct = TotalProduct.Where(x => FilterOthers.Contains(x.tblComponentCategoryMgmt.Name));
            }
            // Only true narrows the results, to items sold individually; false means no filter,
            // not items that are not sold individually.
            if (items)
            {
                TotalProduct = TotalProduct.Where(x => x.SoldIndividually == items);
            }

            if (pId != null)
            {
                // pId is filled only when ids were sent, and it is matched against idComponent
                // rather than the product id.
                TotalProduct = TotalProduct.Where(x => pId.Contains(x.idComponent));
            }
            if (SearchText != null && SearchText != "")
            {
                // Case-insensitive substring match on the trimmed name, so a search of "  Pump "
                // matches "Water pump".
                TotalProduct = TotalProduct.Where(x => x.Name.Trim().ToLower().Contains(SearchText.Trim().ToLower()));
            }
            // Fitment filtering needs both make and model; year and vehicle narrow it when given.
            if (idMake != null && idModel != null)
            {
                // A product qualifies if any one of its vehicle links satisfies every part that
                // was given; idTrim is compared to idModelTrimTransmission.
                TotalProduct = TotalProduct.Where(x => x.tblProductVehicles.Any(v => v.idMake == idMake && v.idMakeModel == idModel && (idYear == null || v.idModelYear == idYear) && (idTrim == null || v.idModelTrimTransmission == idTrim)));
            }
            // An unknown or null OrderBy falls back to ascending name.
            switch (OrderBy)
            {
                case "NameDesc":
                    TotalProduct = TotalProduct.OrderByDescending(u => u.Name).ThenByDescending(u => u.Name);
                    break;
                case "Condition":
                    TotalProduct = TotalProduct.OrderBy(u => u.Condition);
                    break;
                case "ConditionDesc":
                    TotalProduct = TotalProduct.OrderByDescending(u => u.Condition);
                    break;
                case "SalePrice":
                    TotalProduct = TotalProduct.OrderBy(u => u.SalePrice);
                    break;
                case "SalePriceDesc":
                    TotalProduct = TotalProduct.OrderByDescending(u => u.SalePrice);
                    break;
                default:
                    TotalProduct = TotalProduct.OrderBy(u => u.Name);
                    break;
            }
            // Count runs as its own query before the page is read, so pager is built from the
            // total of all matching rows, not just this page.
            int total = TotalProduct.Count();
            db.Database.CommandTimeout = 600;
            // If the client omits them, these default to page 1 with 3 records per page.
            int recordCountPerPage = pageSizeNo ?? 3;// Record count per page
            int pageIndex = page ?? 1;
            Paging pager = new Paging(total, pageIndex, recordCountPerPage);
            // Skip starts at the pager's LowerBound and Take reads one page, after the ordering
            // set above. WorkshopPrice is SalePrice minus 20 percent, so 100.00 becomes 80.00.
            // Vendor is an empty string when a product has no vendor.
            ProductLst = TotalProduct.Skip(pager.LowerBound).Take(recordCountPerPage).Select(x => new ProductMgmtList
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
                WorkshopPrice = (x.SalePrice - (x.SalePrice * 0.20m)),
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
                idVendor = x.idVendor,
                Vendor = x.tblVendor == null ? string.Empty : x.tblVendor.CompanyName
            }).ToList();
            // After the page is read, the timeout is set to a larger value, which stays on the
            // shared context for any later query.
            db.Database.CommandTimeout = 999999;

            // The response has two keys: pager, holding the paging state built from the total, and
            // list, holding at most one page of products.
            objList["pager"] = pager;
            objList["list"] = ProductLst;
            TotalProduct = null;
            ProductLst = null;
            return Json(objList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Counts non-deleted products with a short-lived context that the using block disposes,
        /// independent of the controller's shared one. None of the FilterLeftMenu filters apply
        /// here.
        /// </summary>
        public int GetTotalProduct()
        {
            using (var tdb = new TapsEntities())
            {
                return tdb.tblProductMgmts.Where(x => x.IsDeleted == false).Count();
            }
        }
    }
}

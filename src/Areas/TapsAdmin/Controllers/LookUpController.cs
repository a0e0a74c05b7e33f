/*
 * Serves JSON lookup lists to an admin screen: makes, models, trims, years, countries, states and
 * cities, plus vehicle combinations built from the model/trim/engine/transmission tables. Each
 * data action opens its own TapsEntities context, projects rows into list objects and materializes
 * them before the context is disposed. No state is kept between requests. The cascading lookups
 * depend on the caller passing ids taken from earlier responses, for example a make id to get
 * models, then a model id to get vehicles, then a vehicle row id to get its years.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Models.Lookup;

namespace Taps5.Areas.TapsAdmin.Controllers
{
    /// <summary>
    /// Controller for the admin lookup page. Every action except Index and GetTotalInventory
    /// returns its result through Json with AllowGet.
    /// </summary>
    public class LookUpController : Controller
    {
        // GET: /TapsAdmin/LookUp/

        public ActionResult Index()
        {
            return View();
        }

        public JsonResult GetAllMake()
        {
            List<MakeMgmtList> makeList = new List<MakeMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                // ToList runs the query while the context is still open. A deferred query would be
                // enumerated by the JSON serializer only after the using block had disposed the
                // context.
                makeList = db.tblMakeMgmts.Select(x => new MakeMgmtList { Make = x.Make, id = x.id }).ToList();                
            }
            // AllowGet is required because MVC's Json result rejects GET requests unless it is
            // told otherwise.
            return Json(makeList, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetAllModel()
        {
            List<ModelMgmtList> modelMgmtList = new List<ModelMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {                
                // The make name is read through the tblMakeMgmt navigation property inside the
                // projection, so the query itself joins to the make row.
                modelMgmtList = db.tblModelMgmts.Include("tblMakeMgmt")
                            .Select(x => new ModelMgmtList { id = x.id, idMake = x.idMake, Name = x.Name, Seq = x.Seq, Make = x.tblMakeMgmt.Make }).ToList();
            }
            return Json(modelMgmtList, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetAllTrim()
        {
            List<TrimMgmtList> trimMgmtList = new List<TrimMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                // Unlike GetAllTrimByModelId, this list carries the created and modified audit
                // columns.
                trimMgmtList = db.tblTrimMgmts.Select(x => new TrimMgmtList { id = x.id, Trim = x.Trim, CreatedBy = x.CreatedBy, CreatedDate = x.CreatedDate, ModifiedBy = x.ModifiedBy, ModifiedDate = x.ModifiedDate }).ToList();
            }
            return Json(trimMgmtList, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetAllYear()
        {
            List<YearMgmtList> yearMgmtList = new List<YearMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                yearMgmtList = db.tblYearMgmts.Select(x => new YearMgmtList { id = x.id, Year = x.Year }).ToList();
            }
            return Json(yearMgmtList, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetCityByStateId(int id) 
        {
            using (TapsEntities db = new TapsEntities())
            {
                // An id with no matching cities gives an empty list, which is serialized as an
                // empty JSON array.
                List<StateCityMgmtList> result = db.tblStateCityMgmts.Where(x => x.idState == id).Select(d => new StateCityMgmtList 
                { 
                    id = d.id, 
                    Name = d.Name
                }).ToList();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult GetAllCountryState()
        {
            List<CountryStateMgmtList> countryStateMgmtList = new List<CountryStateMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                countryStateMgmtList = db.tblCountryStateMgmts.Include("tblCountryMgmt")
                            .Select(x => new CountryStateMgmtList { id = x.id, Name = x.Name, idCountry = x.idCountry,CountryName = x.tblCountryMgmt.Country,ShortName = x.ShortName, Seq = x.Seq }).ToList();
            }
            return Json(countryStateMgmtList, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetAllCountry()
        {
            List<CountryMgmtList> countryMgmtList = new List<CountryMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                countryMgmtList = db.tblCountryMgmts.Select(x => new CountryMgmtList { id = x.id, Country = x.Country }).ToList();
            }
            return Json(countryMgmtList, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetAllStateCity() 
        {
            List<StateCityMgmtList> stateCityMgmtList = new List<StateCityMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                // AsEnumerable moves the Select into memory because the indexed Select overload
                // cannot be translated to SQL. Row is one-based in the order the rows come back,
                // so the third city gets row 3. Include loads each city's state in the same query
                // so that StateName can be read after the switch to memory.
                stateCityMgmtList = db.tblStateCityMgmts.Include("tblCountryStateMgmt")
                            .AsEnumerable().Select((x,index) => new StateCityMgmtList { row = index + 1, id = x.id, Name = x.Name, idState = x.idState, StateName = x.tblCountryStateMgmt.Name, ShortName = x.ShortName, Seq = x.Seq }).ToList();
            }
            return Json(stateCityMgmtList, JsonRequestBehavior.AllowGet);
        }

        public ActionResult GetAllTrimByModelId(int id)
        {
            List<TrimMgmtList> trimMgmtList = new List<TrimMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                // The id is a model id, resolved through the model-trim link table. The returned
                // id is the trim's own id, not the link row's id.
                trimMgmtList = db.tblModelTrimMgmts.Where(x => x.idModel == id).Select(x => new TrimMgmtList { id = x.idTrim, Trim = x.tblTrimMgmt.Trim }).ToList();
            }
            return Json(trimMgmtList, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetVehicles(int id)
        {
            using (TapsEntities db = new TapsEntities())
            {
                // Each join is an inner join, so a combination row whose trim, engine,
                // transmission or make id has no matching row is left out. The selected values
                // themselves are read through navigation properties.
                var result = (from m in db.tblModelTrimEngineTransmissions
                              join trm in db.tblTrimMgmts on m.idTrim equals trm.id
                              join eng in db.tblEngines on m.idEngine equals eng.id
                              join trns in db.tblTransmissions on m.idTransmission equals trns.id
                              join mkg in db.tblMakeMgmts on m.tblModelMgmt.idMake equals mkg.id
                              where m.idModel == id
                              select new Areas.FrontTaps.Models.Lookup.VehicleList
                              {
                                  // This id is the combination row's key, which is the id that
                                  // FetchTransmissionYearLst expects.
                                  id = m.id,
                                  idModel = m.tblModelMgmt.id,
                                  ModelName = m.tblModelMgmt.Name,
                                  idTrim = m.tblTrimMgmt.id,
                                  TrimName = m.tblTrimMgmt.Trim,
                                  idEngine = m.tblEngine.id,
                                  EngineName = m.tblEngine.Name,
                                  idTransmission = m.tblTransmission.id,
                                  TransmissionName = m.tblTransmission.Name,
                                  idMake = m.tblModelMgmt.idMake,
                                  Make = m.tblModelMgmt.tblMakeMgmt.Make
                              }).Distinct().ToList();
                
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult GetModelDataByMakeId(int id)
        {
            using (TapsEntities db = new TapsEntities())
            {
                List<ModelMgmtList> result = new List<ModelMgmtList>();
                result = db.tblModelMgmts.Where(x => x.idMake == id).Select(d => new ModelMgmtList
                {
                    id = d.id,
                    Name = d.Name
                }).ToList();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult FetchTransmissionYearLst(int id)
        {
            // The first query reads the model, engine and transmission of one combination row. The
            // second query finds years with those same three values. Trim is not part of the
            // match, so the years returned cover every trim that shares them.
            ModelTrimEngineTransList lst = new ModelTrimEngineTransList();
            using (TapsEntities db = new TapsEntities())
            {                
                lst = db.tblModelTrimEngineTransmissions.Where(x => x.id == id).
                    Select(x => new ModelTrimEngineTransList { idModel = x.idModel, 
                        idEngine = x.idEngine, idTransmission = x.idTransmission 
                    }).FirstOrDefault();

                // Distinct collapses a year that appears on several matching rows, such as one row
                // per trim, into a single entry.
                List<ModelTrimEngineTransmissionYearList> result = db.tblModelTrimEngineTransmissionYears.
                    Where(x => x.idModel == lst.idModel && x.idEngine == lst.idEngine && x.idTransmission == lst.idTransmission).
                    Select(d => new ModelTrimEngineTransmissionYearList
                    {
                        idYear = d.tblYearMgmt.id,
                        Year = d.tblYearMgmt.Year
                    }).Distinct().ToList();                
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult GetAllTrimByYearId(int id)
        {
            using (TapsEntities db = new TapsEntities())
            {
                // The filter is on year only, so the trims come from every model that has a row
                // for that year. Distinct leaves each trim listed once.
                List<Areas.FrontTaps.Models.Lookup.ModelYearTrimList> YearTrimList = db.tblModelTrimEngineTransmissionYears
                    .Where(x => x.idYear == id)
                    .Select(d => new Areas.FrontTaps.Models.Lookup.ModelYearTrimList()
                    {
                        idTrim = d.tblTrimMgmt.id,
                        TrimName = d.tblTrimMgmt.Trim
                    })
                    .Distinct().ToList();
                return Json(YearTrimList, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult FilterVehicleList(int idModel, int FromYear, int ToYear)
        {
            using (TapsEntities db = new TapsEntities())
            {
               // Years are filtered in memory so that Convert.ToInt32 can turn each Year into a
               // number. The range includes both ends: with From 2010 and To 2012, the years 2010,
               // 2011 and 2012 are kept. If FromYear is greater than ToYear, no years match and
               // the result is empty.
               IEnumerable<YearMgmtList> list = 
                   db.tblYearMgmts.AsEnumerable().Where(x=> Convert.ToInt32(x.Year) >= FromYear && Convert.ToInt32(x.Year) <= ToYear)
                   .Select(z=> new YearMgmtList
                   {
                       id = z.id
                   });

               // The matching year ids are gathered into a list so that the next query can test
               // membership with Contains.
               List<int> Ids = new List<int>();
               foreach (var item in list)
               {
                    Ids.Add(item.id);
               }

               // This filter also runs in memory over the year-combination rows, keeping rows for
               // the requested model whose year id is among the collected ids. The make comes
               // through the model's make navigation rather than through a direct join.
               List<Areas.FrontTaps.Models.Lookup.VehicleList> result = db.tblModelTrimEngineTransmissionYears.
                   AsEnumerable().Where(x => x.idModel == idModel && Ids.Contains(x.idYear))
                    .Select(x => new Areas.FrontTaps.Models.Lookup.VehicleList
                   {
                       id = x.id,
                       Year = x.tblYearMgmt.Year,
                       ModelName = x.tblModelMgmt.Name,
                       idModel = x.idModel,
                       TrimName = x.tblTrimMgmt.Trim,
                       idTrim = x.idTrim,
                       idEngine = x.idEngine,
                       EngineName = x.tblEngine.Name,
                       idTransmission = x.idTransmission,
                       TransmissionName = x.tblTransmission.Name,
                       idMake = x.tblModelMgmt.tblMakeMgmt.id,
                       Make = x.tblModelMgmt.tblMakeMgmt.Make
                   }).Distinct().ToList();

               return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Counts the vendor's products whose IsDeleted flag is false. A vendor with none, or an
        /// unknown vendor id, gives 0.
        /// </summary>
        public int GetTotalInventory(int idVendor)
        {
            using (TapsEntities db = new TapsEntities())
            {
                return db.tblProductMgmts.Where(x => x.idVendor == idVendor && x.IsDeleted == false).Count();
            }
        }

        public JsonResult CheckUser()
        {
            using (TapsEntities db = new TapsEntities())
            {
                // Looks up the membership user whose user name equals the current request's
                // identity name. If there is no such user, the result is false.
                var user = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault();
                if (user == null)
                {
                    return Json(false, JsonRequestBehavior.AllowGet);
                }
                Guid UserId = user.UserId;
                // The result is true only when a vendor row is linked to that user's id. A user
                // without one gets false.
                if (db.tblVendors.Where(x=>x.idUser==UserId).FirstOrDefault()!=null)
                {
                    return Json(true, JsonRequestBehavior.AllowGet);
                }
                return Json(false, JsonRequestBehavior.AllowGet);
            }   
        }
    }
}

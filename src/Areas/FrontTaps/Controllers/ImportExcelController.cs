/*
 * Imports an uploaded two-sheet Excel workbook into the product catalog and the vehicle fitment
 * tables. Index saves the posted file under ~/FileUploads and copies each worksheet into a
 * DataTable of strings through ReadSheet. It then handles the first sheet as product rows,
 * inserted or updated by product name, and the second as fitment rows that link products to make,
 * model, trim, engine, transmission and year. Any of those lookup rows that are missing are
 * created as it goes. One TapsEntities context serves the whole import, and SaveChanges runs after
 * every insert or update, so rows saved earlier stay in the database when a later row throws.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using OfficeOpenXml;

namespace Taps5.Areas.FrontTaps.Controllers
{
    /// <summary>
    /// Because the attribute sits on the class, only users in the Admin role can reach either
    /// action.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class ImportExcelController : Controller
    {
        // GET: FrontTaps/ImportExcel
        public ActionResult ImportExcel()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Index(HttpPostedFileBase file)
        {
            // A single context is used for both sheets, so products saved while handling the first
            // sheet can be found by name while handling the second.
            TapsEntities model = new TapsEntities();
            DataSet ds = new DataSet();
            // The upload is read from Request.Files under the key "file", so the form field must
            // carry that name. An empty upload skips all work and sets no TempData, so the
            // redirect shows no message.
            if (Request.Files["file"].ContentLength > 0)
            {
                string fileExtension =
                                     System.IO.Path.GetExtension(Request.Files["file"].FileName);

                // The comparison is case-sensitive: a name ending in ".XLSX" fails it and gets the
                // error message instead.
                if (fileExtension == ".xls" || fileExtension == ".xlsx")
                {
                    // GetFileName keeps only the file name part of the client's name. Any earlier
                    // upload with the same name is deleted first, so the new file replaces it.
                    string fileLocation = Server.MapPath("~/FileUploads/") + System.IO.Path.GetFileName(Request.Files["file"].FileName);
                    if (System.IO.File.Exists(fileLocation))
                    {
                        System.IO.File.Delete(fileLocation);
                    }
                    Request.Files["file"].SaveAs(fileLocation);
                    //Read the work book with EPPlus: the Jet/ACE OLE DB providers exist only on Windows
                    ExcelPackage excelPackage = new ExcelPackage(new System.IO.FileInfo(fileLocation));
                    // Sheets are picked by position, not by name: index 0 holds products and index
                    // 1 holds fitments. A workbook with only one sheet fails at the second read,
                    // after the products are already saved.
                    var excelSheets = excelPackage.Workbook.Worksheets.ToArray();
                    ds.Tables.Add(ReadSheet(excelSheets[0]));
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // Columns are found by header text, so the first sheet's header row must
                        // contain every name read below. A missing header makes the DataRow
                        // indexer throw an ArgumentException.
                        string strComponentName = ds.Tables[0].Rows[i]["ComponentName"].ToString();

                        // Equals is translated to SQL equality, so name matching follows the
                        // database's comparison rules.
                        var component = model.tblComponentCategoryMgmts.Where(x => x.Name.Equals(strComponentName)).FirstOrDefault();

                        int idComponent = 0;
                        string strProductName;




                        // A row whose ComponentName matches no category is skipped without any
                        // message.
                        if (component != null)
                        {
                            idComponent = component.id;
                            strProductName = ds.Tables[0].Rows[i]["Name"].ToString();
                            // The product name is the key: an existing product with that name is
                            // updated in place, and otherwise a new one is inserted.
                            var oProduct = model.tblProductMgmts.Where(x => x.Name.Equals(strProductName)).FirstOrDefault();

                            if (oProduct == null)
                            {

                                tblProductMgmt product = new tblProductMgmt();

                                product.idComponent = idComponent;
                                product.Name = strProductName;
                                product.Description = ds.Tables[0].Rows[i]["Description"].ToString();
                                // The two prices have no empty check, so every row must fill them:
                                // Convert.ToDecimal("") throws a FormatException and ends the
                                // import. Text is parsed with the current culture, so "12.50" and
                                // "12,50" can read differently on different servers.
                                product.RegularPrice = Convert.ToDecimal(ds.Tables[0].Rows[i]["RegularPrice"].ToString());
                                product.SalePrice = Convert.ToDecimal(ds.Tables[0].Rows[i]["SalePrice"].ToString());
                                // Optional columns are written only when the cell text is
                                // non-empty. ReadSheet turns blank cells into string.Empty, so a
                                // blank cell leaves the property at its default.
                                if (ds.Tables[0].Rows[i]["SalePriceDateFrom"].ToString() != string.Empty)
                                {
                                    product.SalePriceDateFrom = Convert.ToDateTime(ds.Tables[0].Rows[i]["SalePriceDateFrom"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["SalePriceDateTo"].ToString() != string.Empty)
                                {
                                    product.SalePriceDateTo = Convert.ToDateTime(ds.Tables[0].Rows[i]["SalePriceDateTo"].ToString());
                                }
                                // These flags are set the same way for every imported row,
                                // whatever the sheet holds.
                                product.ManageStock = true;
                                if (ds.Tables[0].Rows[i]["StockQty"].ToString() != string.Empty)
                                {
                                    product.StockQty = Convert.ToInt32(ds.Tables[0].Rows[i]["StockQty"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["Warranty"].ToString() != string.Empty)
                                {
                                    product.Warranty = Convert.ToInt32(ds.Tables[0].Rows[i]["Warranty"].ToString());
                                }
                                product.Condition = ds.Tables[0].Rows[i]["Condition"].ToString();
                                product.SoldIndividually = true;
                                product.IsDeleted = false;
                                product.IsPosted = true;

                                // Every imported product gets vendor id 4, whatever the sheet
                                // holds.
                                product.idVendor = 4;

                                if (ds.Tables[0].Rows[i]["Weight"].ToString() != string.Empty)
                                {
                                    product.Weight = Convert.ToDecimal(ds.Tables[0].Rows[i]["Weight"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["VolumeL"].ToString() != string.Empty)
                                {
                                    product.VolumeL = Convert.ToDecimal(ds.Tables[0].Rows[i]["VolumeL"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["VolumeW"].ToString() != string.Empty)
                                {
                                    product.VolumeW = Convert.ToDecimal(ds.Tables[0].Rows[i]["VolumeW"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["VolumeH"].ToString() != string.Empty)
                                {
                                    product.VolumeH = Convert.ToDecimal(ds.Tables[0].Rows[i]["VolumeH"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["DeliveryPrice"].ToString() != string.Empty)
                                {
                                    product.DeliveryPrice = Convert.ToDecimal(ds.Tables[0].Rows[i]["DeliveryPrice"].ToString());
                                }

                                // CreatedBy comes from the signed-in user's name, and CreatedDate
                                // uses the server's local time.
                                product.CreatedBy = User.Identity.Name;
                                product.CreatedDate = DateTime.Now;


                                model.tblProductMgmts.Add(product);
                                // Saving after each row commits it at once, so a failure on a
                                // later row does not undo it.
                                model.SaveChanges();
                            }
                            else
                            {
                                // The update path repeats the insert path's mapping but writes
                                // ModifiedBy and ModifiedDate and leaves the Created fields alone.
                                // Blank optional cells keep the values already stored.
                                oProduct.idComponent = idComponent;
                                oProduct.Name = strProductName;
                                oProduct.Description = ds.Tables[0].Rows[i]["Description"].ToString();
                                oProduct.RegularPrice = Convert.ToDecimal(ds.Tables[0].Rows[i]["RegularPrice"].ToString());
                                oProduct.SalePrice = Convert.ToDecimal(ds.Tables[0].Rows[i]["SalePrice"].ToString());
                                if (ds.Tables[0].Rows[i]["SalePriceDateFrom"].ToString() != string.Empty)
                                {
                                    oProduct.SalePriceDateFrom = Convert.ToDateTime(ds.Tables[0].Rows[i]["SalePriceDateFrom"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["SalePriceDateTo"].ToString() != string.Empty)
                                {
                                    oProduct.SalePriceDateTo = Convert.ToDateTime(ds.Tables[0].Rows[i]["SalePriceDateTo"].ToString());
                                }
                                oProduct.ManageStock = true;
                                if (ds.Tables[0].Rows[i]["StockQty"].ToString() != string.Empty)
                                {
                                    oProduct.StockQty = Convert.ToInt32(ds.Tables[0].Rows[i]["StockQty"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["Warranty"].ToString() != string.Empty)
                                {
                                    oProduct.Warranty = Convert.ToInt32(ds.Tables[0].Rows[i]["Warranty"].ToString());
                                }
                                oProduct.Condition = ds.Tables[0].Rows[i]["Condition"].ToString();
                                oProduct.SoldIndividually = true;
                                oProduct.IsDeleted = false;
                                oProduct.IsPosted = true;

                                oProduct.idVendor = 4;

                                if (ds.Tables[0].Rows[i]["Weight"].ToString() != string.Empty)
                                {
                                    oProduct.Weight = Convert.ToDecimal(ds.Tables[0].Rows[i]["Weight"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["VolumeL"].ToString() != string.Empty)
                                {
                                    oProduct.VolumeL = Convert.ToDecimal(ds.Tables[0].Rows[i]["VolumeL"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["VolumeW"].ToString() != string.Empty)
                                {
                                    oProduct.VolumeW = Convert.ToDecimal(ds.Tables[0].Rows[i]["VolumeW"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["VolumeH"].ToString() != string.Empty)
                                {
                                    oProduct.VolumeH = Convert.ToDecimal(ds.Tables[0].Rows[i]["VolumeH"].ToString());
                                }
                                if (ds.Tables[0].Rows[i]["DeliveryPrice"].ToString() != string.Empty)
                                {
                                    oProduct.DeliveryPrice = Convert.ToDecimal(ds.Tables[0].Rows[i]["DeliveryPrice"].ToString());
                                }


                                oProduct.ModifiedBy = User.Identity.Name;
                                oProduct.ModifiedDate = DateTime.Now;
                                // The entity is already tracked by the context. Setting its state
                                // to Modified marks every property as changed, so the update
                                // writes all columns.
                                model.Entry(oProduct).State = EntityState.Modified;
                                model.SaveChanges();
                            }
                        }
                    }

                    //2nd sheet update

                    ds = new DataSet();

                    // The DataSet was replaced just above, so Tables[0] below refers to the second
                    // sheet's table.
                    ds.Tables.Add(ReadSheet(excelSheets[1]));
                    // Both sheets are already copied into DataTables, so nothing after this line
                    // reads the workbook.
                    excelPackage.Dispose();

                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // The second sheet's header row must contain ProductName, MakeName,
                        // ModelName, Year, Trim, Engine and Transmission.
                        string strProductName = ds.Tables[0].Rows[i]["ProductName"].ToString();
                        string MakeName = ds.Tables[0].Rows[i]["MakeName"].ToString();
                        string ModelName = ds.Tables[0].Rows[i]["ModelName"].ToString();
                        string Year = ds.Tables[0].Rows[i]["Year"].ToString();
                        string Trim = ds.Tables[0].Rows[i]["Trim"].ToString();
                        string Engine = ds.Tables[0].Rows[i]["Engine"].ToString();
                        string Transmission = ds.Tables[0].Rows[i]["Transmission"].ToString();
                        // Products from the first sheet are already committed, so a name imported
                        // just above is found here. A row naming an unknown product is skipped.
                        var product = model.tblProductMgmts.Where(x => x.Name.Equals(strProductName)).FirstOrDefault();
                        if (product != null)
                        {
                            int idMake = 0;
                            int idModel = 0;
                            int idtrim = 0;
                            int idyear = 0;
                            int idEngine = 0;
                            int idTransmission = 0;
                            int idProduct = product.id;

                            // Each lookup below follows the same find-or-create step: query by
                            // text, and if no row is found, insert one and call SaveChanges so the
                            // database-generated id can feed the next step.
                            var make = model.tblMakeMgmts.Where(x => x.Make.Equals(MakeName)).FirstOrDefault();
                            if (make == null)
                            {
                                tblMakeMgmt objMake = new tblMakeMgmt();
                                objMake.Make = MakeName;
                                objMake.CreatedBy = User.Identity.Name;
                                objMake.CreatedDate = DateTime.Now;
                                model.tblMakeMgmts.Add(objMake);
                                model.SaveChanges();
                                idMake = objMake.id;
                            }
                            else
                            {
                                idMake = make.id;
                            }

                            // Models are matched by name within a make. The same model name under
                            // make ids 3 and 7 therefore becomes two separate rows, each with its
                            // own id.
                            var existingModel = model.tblModelMgmts.Where(x => x.Name.Equals(ModelName) && x.idMake == idMake).FirstOrDefault();
                            if (existingModel == null)
                            {
                                tblModelMgmt newModel = new tblModelMgmt();
                                newModel.idMake = idMake;
                                newModel.Name = ModelName;
                                newModel.CreatedBy = User.Identity.Name;
                                newModel.CreatedDate = DateTime.Now;
                                model.tblModelMgmts.Add(newModel);
                                model.SaveChanges();
                                idModel = newModel.id;
                            }
                            else
                            {
                                idModel = existingModel.id;
                            }

                            // Trim, engine and transmission are matched by text alone, so one row
                            // of each is shared across all makes and models.
                            var modeltrim = model.tblTrimMgmts.Where(x => x.Trim.Equals(Trim)).FirstOrDefault();
                            if (modeltrim == null)
                            {
                                tblTrimMgmt trim = new tblTrimMgmt();
                                trim.Trim = Trim;
                                trim.CreatedBy = User.Identity.Name;
                                trim.CreatedDate = DateTime.Now;
                                model.tblTrimMgmts.Add(trim);
                                model.SaveChanges();
                                idtrim = trim.id;
                            }
                            else
                            {
                                idtrim = modeltrim.id;
                            }

                            var enginem = model.tblEngines.Where(x => x.Name.Equals(Engine)).FirstOrDefault();
                            if (enginem == null)
                            {
                                tblEngine tblEngine = new tblEngine();
                                tblEngine.Name = Engine;
                                tblEngine.CreatedBy = User.Identity.Name;
                                tblEngine.CreatedDate = DateTime.Now;
                                model.tblEngines.Add(tblEngine);
                                model.SaveChanges();
                                idEngine = tblEngine.id;
                            }
                            else
                            {
                                idEngine = enginem.id;
                            }

                            var trasmission = model.tblTransmissions.Where(x => x.Name.Equals(Transmission)).FirstOrDefault();
                            if (trasmission == null)
                            {
                                tblTransmission newTransmission = new tblTransmission();
                                newTransmission.Name = Transmission;
                                newTransmission.CreatedBy = User.Identity.Name;
                                newTransmission.CreatedDate = DateTime.Now;
                                model.tblTransmissions.Add(newTransmission);
                                model.SaveChanges();
                                idTransmission = newTransmission.id;
                            }
                            else
                            {
                                idTransmission = trasmission.id;
                            }


                            // Years are stored and matched as text, and unlike the other lookups
                            // they get no CreatedBy or CreatedDate.
                            var yearModel = model.tblYearMgmts.Where(x => x.Year.Equals(Year)).FirstOrDefault();
                            if (yearModel == null)
                            {
                                tblYearMgmt yearMgmt = new tblYearMgmt();
                                yearMgmt.Year = Year;
                                model.tblYearMgmts.Add(yearMgmt);
                                model.SaveChanges();
                                idyear = yearMgmt.id;
                            }
                            else
                            {
                                idyear = yearModel.id;
                            }
                            int idModelTrimTransmission = 0;
                            // One row stands for each combination of model, trim, engine and
                            // transmission. Its id is stored on the product-vehicle link and is
                            // also the value that GetAllTrims returns for the selector.
                            var TrimTransmissionM = model.tblModelTrimEngineTransmissions.Where(x => x.idModel == idModel
                                        && x.idTrim == idtrim
                                        && x.idEngine == idEngine
                                        && x.idTransmission == idTransmission).FirstOrDefault();
                            if (TrimTransmissionM == null)
                            {
                                tblModelTrimEngineTransmission EngineTransmissionM = new tblModelTrimEngineTransmission();
                                EngineTransmissionM.idEngine = idEngine;
                                EngineTransmissionM.idModel = idModel;
                                EngineTransmissionM.idTransmission = idTransmission;
                                EngineTransmissionM.idTrim = idtrim;
                                model.tblModelTrimEngineTransmissions.Add(EngineTransmissionM);
                                model.SaveChanges();
                                idModelTrimTransmission = EngineTransmissionM.id;
                            }
                            else
                            {
                                idModelTrimTransmission = TrimTransmissionM.id;
                            }

                            // A product-vehicle link is added only when no matching link exists
                            // for this product, year, model and combination id. Importing the same
                            // fitment sheet again therefore adds no new links.
                            var ExistProductVehicle = model.tblProductVehicles.Where(x => x.idModelTrimTransmission == idModelTrimTransmission
                            && x.idModelYear == idyear && x.idMakeModel == idModel && idMake == idMake && x.idProduct == idProduct).FirstOrDefault();
                            if (ExistProductVehicle == null)
                            {
                                tblProductVehicle productVehicle = new tblProductVehicle();
                                productVehicle.idProduct = idProduct;
                                productVehicle.idMake = idMake;
                                productVehicle.idMakeModel = idModel;
                                productVehicle.idModelTrimTransmission = idModelTrimTransmission;
                                productVehicle.idModelYear = idyear;
                                model.tblProductVehicles.Add(productVehicle);
                                model.SaveChanges();
                            }
                        }

                    }



                    // TempData keeps these values through the redirect below, so the ImportExcel
                    // view can show the result.
                    TempData["success"] = 2;
                    TempData["message"] = "File Import Successfully";
                }
                else
                {
                    // A file with another extension is not saved or read; only this error flag and
                    // message are set.
                    TempData["error"] = 1;
                    TempData["message"] = "Import file is not Excel File";
                }

            }

            // Every path that finishes without an exception ends on the upload form.
            return RedirectToAction("ImportExcel", "ImportExcel");
        }
        //end import excel

        // The sheet as a table of text: the header row names the columns, each later row is one row.
        private static DataTable ReadSheet(ExcelWorksheet sheet)
        {
            // Every column is typed as string, so callers convert values themselves.
            DataTable dt = new DataTable();
            for (int c = 1; c <= sheet.Dimension.End.Column; c++)
            {
                // Header text becomes the column name. An empty header gets a default name such as
                // "Column1", and two equal headers make Columns.Add throw a
                // DuplicateNameException.
                dt.Columns.Add(Convert.ToString(sheet.Cells[1, c].Value));
            }
            // Dimension.End.Row is the last used row. With one header row and three data rows,
            // End.Row is 4, so rows 2 to 4 become three DataRows.
            for (int r = 2; r <= sheet.Dimension.End.Row; r++)
            {
                DataRow row = dt.NewRow();
                for (int c = 1; c <= dt.Columns.Count; c++)
                {
                    // EPPlus cells are numbered from 1 and DataRow columns from 0, hence c - 1.
                    // Convert.ToString turns a null cell into string.Empty, which the import's
                    // empty checks rely on.
                    row[c - 1] = Convert.ToString(sheet.Cells[r, c].Value);
                }
                dt.Rows.Add(row);
            }
            return dt;
        }
    }
}

/*
 * Builds vendor-facing product spreadsheets and manages vendor media files. GetVendorExcel loads
 * the chosen products, writes them into a single-sheet workbook and streams it to the browser.
 * UploadFile and RemoveFile save and delete images in the VendorMediaUploads folder. ImportExcel
 * reads "sheet1" of an uploaded workbook into a DataTable, then creates or updates products
 * together with their make, model, trim, engine and transmission records, saving row by row.
 * CaptchaResponse is a JSON shape with success and error-code fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using System.IO;
using System.Linq.Expressions;
using System.Data.SqlClient;
using System.Data;
using Taps5.Models;
using Taps5.Models.Lookup;
using Taps5.Helpers;

using System.Web.Security;
using DevExpress.Web.Mvc;
using Newtonsoft.Json;
using System.Net.Mail;
using OfficeOpenXml;
using DevExpress.XtraReports.UI;
using System.Data.Entity.Validation;
using Taps5.Areas.TapsAdmin.Models;



namespace Taps5.Areas.TapsAdmin.Controllers
{
    #region Class Defination 

    [AuthorizeAttribute(Roles = "Vendor")]
    public partial class VendorController : Controller
    {

        #region Get Vendor Excel
        /// <summary>
        /// Writes no view: the workbook bytes go straight into the HTTP response as a download, and
        /// if no product matches, only an empty response is flushed.
        /// </summary>
        public void GetVendorExcel(string updateIds)
        {

            // The context lives only for this request; the projection below uses it while the list
            // is built.
            using (var db = new TapsEntities())
            {
                // The package is built in memory and never saved to disk; GetAsByteArray later
                // turns it into the bytes of the download.
                ExcelPackage ExcelPkg = new ExcelPackage();

                ExcelPkg.Workbook.Worksheets.Add("sheet1");
                // EPPlus worksheet indexes start at 1 here, so this is the sheet added on the line
                // above.
                ExcelWorksheet Excel = ExcelPkg.Workbook.Worksheets[1];


                // An empty array by default, so a null updateIds matches no product and only the
                // empty response is sent.
                int[] productIds = new int[0];

                if (updateIds != null)
                {
                    string[] arrId = updateIds.Split(',');
                    // Expects a comma-separated list of integers, e.g. "4,17,23" gives {4, 17,
                    // 23}; a blank or non-numeric entry makes int.Parse throw, and nothing in this
                    // method catches it.
                    productIds = arrId.Select(int.Parse).ToArray();
                }

                List<VendorProductList> lstUpdate = new List<VendorProductList>();

                // AsEnumerable moves the filtering and projection into memory, which lets the
                // projection call controller helpers such as GetProductVehicleList for each
                // product. RowNo comes from the index in the filtered sequence, so it runs 1..n in
                // the order the rows arrive. IsPosted values of false or null both show as
                // "On-hold".
                lstUpdate = db.tblProductMgmts.AsEnumerable().Where(x => productIds.Contains(x.id)).Select((x, index) => new VendorProductList
                {
                    RowNo = index + 1,
                    idProduct = x.id,
                    ProductName = x.Name,
                    Condition = x.Condition,
                    Warranty = x.Warranty,
                    Quantity = x.StockQty,
                    ItemPrice = x.SalePrice,
                    ImageUrl = x.ImageUrl,
                    SKU = x.SKU,
                    ComponentName = x.tblComponentCategoryMgmt.Name,
                    idComponent = x.idComponent,
                    ProductVehicle = GetProductVehicleList(x.id),
                    ProductMetaMgmt = GetProductMetaMgmt(x.id),
                    Status = x.IsPosted == true ? "Posted" : "On-hold",
                    DeliveryPrice = x.DeliveryPrice,
                    CreatedBy = x.CreatedBy,
                    CreatedDate = x.CreatedDate,
                    ModifiedBy = x.ModifiedBy,
                    ModifiedDate = x.ModifiedDate,

                }).ToList();

                // Headers and data rows are written only when at least one product matched.
                if (lstUpdate.Count > 0)
                {
                    // Row 1 holds the headers, so data starts on row 2.
                    int recordIndex = 2;

                    // The seven header cells share the same bold 14pt Times New Roman style, and
                    // their order must match the order in which each data row below fills its
                    // columns.
                    Excel.Cells[1, 1].Value = "Status";
                    Excel.Cells[1, 1].Style.Font.Bold = true;
                    Excel.Cells[1, 1].Style.Font.Name = "Times New Roman";
                    Excel.Cells[1, 1].Style.Font.Size = 14;
                    Excel.Column(1).AutoFit(30, 1);


                    Excel.Cells[1, 2].Value = "Date and Time";
                    Excel.Cells[1, 2].Style.Font.Bold = true;
                    Excel.Cells[1, 2].Style.Font.Name = "Times New Roman";
                    Excel.Cells[1, 2].Style.Font.Size = 14;
                    Excel.Column(2).AutoFit(30, 1);



                    Excel.Cells[1, 3].Value = "Component";
                    Excel.Cells[1, 3].Style.Font.Bold = true;
                    Excel.Cells[1, 3].Style.Font.Name = "Times New Roman";
                    Excel.Cells[1, 3].Style.Font.Size = 14;
                    Excel.Column(3).AutoFit();


                    Excel.Cells[1, 4].Value = "Make & Model";
                    Excel.Cells[1, 4].Style.Font.Bold = true;
                    Excel.Cells[1, 4].Style.Font.Name = "Times New Roman";
                    Excel.Cells[1, 4].Style.Font.Size = 14;
                    Excel.Column(1).AutoFit(30, 1);


                    Excel.Cells[1, 5].Value = "Condition";
                    Excel.Cells[1, 5].Style.Font.Bold = true;
                    Excel.Cells[1, 5].Style.Font.Name = "Times New Roman";
                    Excel.Cells[1, 5].Style.Font.Size = 14;
                    Excel.Column(5).AutoFit();


                    Excel.Cells[1, 6].Value = "Price";
                    Excel.Cells[1, 6].Style.Font.Bold = true;
                    Excel.Cells[1, 6].Style.Font.Name = "Times New Roman";
                    Excel.Cells[1, 6].Style.Font.Size = 14;
                    Excel.Column(6).AutoFit();

                    Excel.Cells[1, 7].Value = "Remarks";
                    Excel.Cells[1, 7].Style.Font.Bold = true;
                    Excel.Cells[1, 7].Style.Font.Name = "Times New Roman";
                    Excel.Cells[1, 7].Style.Font.Size = 14;
                    Excel.Column(7).AutoFit();



                    // Each product fills one row, left to right, and colIndex++ after each write
                    // moves to the next header's column.
                    foreach (VendorProductList product in lstUpdate)
                    {
                        int colIndex = 1;

                        Excel.Cells[recordIndex, colIndex++].Value = product.Status;



                        // The number format is set before the value so the cell shows CreatedDate
                        // as a date and time, not as a raw serial number.
                        Excel.Cells[recordIndex, colIndex].Style.Numberformat.Format = "dd/mm/yyyy hh:mm AM/PM";
                        Excel.Cells[recordIndex, colIndex++].Value = product.CreatedDate;

                        Excel.Cells[recordIndex, colIndex++].Value = product.ComponentName;

                        // Make & model information
                        Excel.Cells[recordIndex, colIndex].Value = "";
                        // Cell starts as "" and each linked vehicle is appended with leading
                        // spaces. For example, two vehicles give " Make1 Model1 Trim1 Engine1 2010
                        // Make2 Model2 Trim2 Engine2 2012" in one cell.
                        for (var x = 0; x < product.ProductVehicle.Count; x++)
                        {
                            Excel.Cells[recordIndex, colIndex].Value = Excel.Cells[recordIndex, colIndex].Value + " " + product.ProductVehicle[x].MakeName + " " + product.ProductVehicle[x].ModelName + " " + product.ProductVehicle[x].TrimName + " " + product.ProductVehicle[x].EngineName + " " + product.ProductVehicle[x].Year;
                        }
                        // The column gets a fixed width of 28 with text wrap, so long vehicle
                        // lists grow the row's height rather than the column's width.
                        Excel.Column(colIndex).Width = 28;
                        Excel.Cells[recordIndex, colIndex++].Style.WrapText = true;

                        // Merges Condition and Warranty into one cell, e.g. "New - 6 month(s)".
                        Excel.Cells[recordIndex, colIndex++].Value = product.Condition + " - " + product.Warranty + " month(s)";

                        // The price is written as text with the "RM " prefix, so Excel will not
                        // treat this column as numeric.
                        Excel.Cells[recordIndex, colIndex++].Value = "RM " + product.ItemPrice;
                        // Quantity and the two other values are combined into one text cell under
                        // the Remarks header.
                        Excel.Cells[recordIndex, colIndex++].Value = "Quantity - " + product.Quantity + ", Product No - " + product.ProductNo + ", Item Age - " + product.ItemAge;

                        recordIndex++;
                    }

                    // Only now is the workbook turned into bytes; every cell and style must be set
                    // before this call.
                    var byteArray = ExcelPkg.GetAsByteArray();
                    Response.ContentType = "application/octet-stream";
                    // Content-Length is the exact byte count, and the attachment disposition makes
                    // the browser save the file as Inventory.xlsx instead of displaying it.
                    Response.AddHeader("Content-Length", byteArray.Length.ToString());
                    Response.AddHeader("Content-Disposition",
                        string.Format("attachment; filename={0};", "Inventory.xlsx"));
                    Response.BinaryWrite(byteArray);
                }
                // Flush runs whether or not a file was written, sending what has been put into the
                // response.
                Response.Flush();
            }
        }
        #endregion

        #region Upload File
        /// <summary>
        /// Accepts multipart posts; the result is JSON unless no file was posted at all.
        /// </summary>
        [HttpPost]
        public ActionResult UploadFile()
        {
            Dictionary<string, object> result = new Dictionary<string, object>(); try
            {
                using (var db = new TapsEntities())
                {
                    // Loops over the posted file keys, but every path inside the body returns, so
                    // only the first file is handled per request.
                    foreach (string fileName in Request.Files)
                    {
                        HttpPostedFileBase file = Request.Files[fileName];

                        // GetFileName removes any client-side directory part, so the file always
                        // lands directly inside VendorMediaUploads.
                        string fileFirstName = System.IO.Path.GetFileName(file.FileName);
                        string path = Server.MapPath("~/Areas/TapsAdmin/VendorMediaUploads/" + fileFirstName);

                        // The extension is lowercased before the check, so ".PNG" passes; any
                        // other type is refused before anything is written.
                        if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(Path.GetExtension(fileFirstName).ToLower()))
                        {
                            return Json(new ErrorAnswer<string>("Only image files can be uploaded"));
                        }
                        // Existing files are never overwritten: a name clash sends an error back
                        // and the new upload is discarded.
                        if (System.IO.File.Exists(path))
                        {
                            return Json(new ErrorAnswer<string>("File With Same name Already Exist"));
                        }
                        else
                        {
                            // On success the response carries Count 1 and a message, and GET is
                            // allowed for this JSON result.
                            file.SaveAs(path);
                            string ImageName = Path.GetFileNameWithoutExtension(file.FileName);
                            result["Count"] = 1;
                            result["Message"] = "Media Saved successfully";
                            return Json(result, JsonRequestBehavior.AllowGet);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an I/O failure while saving, comes back as an ErrorAnswer
                // holding the exception message.
                return Json(new ErrorAnswer<string>(ex.Message));

            }
            // Reached only when the request holds no files, since the loop body always returns.
            return RedirectToAction("MediaMgmt", "MediaMgmt");
        }
        #endregion

        #region Remove File
        /// <summary>
        /// Deletes one media file by name, but refuses if a product owned by another vendor still
        /// points to it.
        /// </summary>
        [HttpPost]
        public JsonResult RemoveFile(string name)
        {
            try
            {
                using (var db = new TapsEntities())
                {
                    // Only the final name segment is kept, so a posted value with directories
                    // still resolves inside VendorMediaUploads.
                    string fileName = System.IO.Path.GetFileName(name);
                    int VendorId = GetVendorId(db);
                    // An image is in use by another vendor when its ImageUrl equals the bare file
                    // name or ends with "/" plus that name. For example, "a.jpg" matches
                    // "uploads/a.jpg", but does not match "uploads/ba.jpg", because the slash must
                    // come right before the name.
                    if (db.tblProductMgmts.Any(x => (x.ImageUrl == fileName || x.ImageUrl.EndsWith("/" + fileName)) && x.idVendor != VendorId))
                    {
                        return Json(new ErrorAnswer<string>("Error in Deleting file"));
                    }
                    // File.Delete does not throw when the file is absent, so a missing file still
                    // gets the "File Deleted" reply.
                    System.IO.File.Delete(Server.MapPath("~/Areas/TapsAdmin/VendorMediaUploads/" + System.IO.Path.GetFileName(name)));
                    return Json(new ErrorAnswer<string>("File Deleted"));


                }
            }
            catch (Exception)
            {
                // Every failure, including a GetVendorId or database error, collapses into the
                // same generic message.
                return Json(new ErrorAnswer<string>("Error in Deleting file"));
            }
        }
        #endregion

        #region Import Excel
        /// <summary>
        /// Reports its outcome through TempData flags and messages, then always redirects to
        /// AddItem, where they are read.
        /// </summary>
        [HttpPost]
        public ActionResult ImportExcel(HttpPostedFileBase file)
        {
            // Only a worksheet with exactly this name is imported; other sheets in the workbook
            // are ignored.
            string sheetName = "sheet1";
            int rowIndex = 1;

            Dictionary<string, object> result = new Dictionary<string, object>();
            TapsEntities db = new TapsEntities();
            DataSet ds = new DataSet();
            // An empty upload skips all processing and sets no message before the redirect.
            if (Request.Files["file"].ContentLength > 0)
            {
                string fileExtension = System.IO.Path.GetExtension(Request.Files["file"].FileName);
                // The extension check is case-sensitive, so "Parts.XLSX" is sent to the "not Excel
                // File" branch.
                if (fileExtension == ".xls" || fileExtension == ".xlsx" || fileExtension == ".xlsm")
                {
                    try
                    {
                        // Any earlier upload with the same name in FileUploads is deleted first,
                        // so SaveAs always writes a fresh copy.
                        string fileLocation = Server.MapPath("~/FileUploads/") + System.IO.Path.GetFileName(Request.Files["file"].FileName);
                        if (System.IO.File.Exists(fileLocation))
                        {
                            System.IO.File.Delete(fileLocation);
                        }

                        // The workbook is read from the saved copy on disk, not from the request
                        // stream.
                        Request.Files["file"].SaveAs(fileLocation);
                        using (ExcelPackage xlPackage = new ExcelPackage(new FileInfo(fileLocation)))
                        {
                            var workBook = xlPackage.Workbook;
                            if (workBook != null)
                            {

                                if (workBook.Worksheets.Count > 0)
                                {
                                    // A lookup by name gives null when no sheet is named "sheet1",
                                    // which leads to the "valid sheet name" message.
                                    ExcelWorksheet sheet = workBook.Worksheets[sheetName];
                                    if (sheet != null)
                                    {
                                        int colIndex = 1;
                                        DataTable tbl = new DataTable();
                                        List<ColumnNameList> lstcolumn = new List<ColumnNameList>();

                                        // Row 1 is read as the header row: each non-empty cell
                                        // becomes a DataTable column, left to right, until the
                                        // first empty cell. Later code reads columns by name
                                        // ("Make", "Model", "Price" and so on), so those exact
                                        // header texts must be present.
                                        if (sheet.Cells[rowIndex, colIndex].Value != "" && sheet.Cells[rowIndex, colIndex].Value != null)
                                        {
                                            do
                                            {
                                                tbl.Columns.Add(sheet.Cells[rowIndex, colIndex].Value.ToString());

                                                // Headers after the fourteenth column are also
                                                // collected as names in lstcolumn.
                                                if (colIndex > 14)
                                                {
                                                    ColumnNameList objcolumn = new ColumnNameList();
                                                    objcolumn.ColumnName = sheet.Cells[rowIndex, colIndex].Value.ToString();
                                                    lstcolumn.Add(objcolumn);
                                                }

                                                colIndex++;
                                            }

                                            while (sheet.Cells[rowIndex, colIndex].Value != "" && sheet.Cells[rowIndex, colIndex].Value != null);


                                            // Data starts on the row after the headers.
                                            rowIndex++;

                                            colIndex = 1;
                                            // A row counts as data if column 1, column 2 or column
                                            // 13 holds a value, so a row with a blank first cell
                                            // still gets read when one of the other two is filled.
                                            // Reading stops at the first row where all three are
                                            // empty.
                                            if (sheet.Cells[rowIndex, colIndex].Value != "" && sheet.Cells[rowIndex, colIndex].Value != null || sheet.Cells[rowIndex, colIndex + 12].Value != "" && sheet.Cells[rowIndex, colIndex + 12].Value != null || sheet.Cells[rowIndex, colIndex + 1].Value != "" && sheet.Cells[rowIndex, colIndex + 1].Value != null)
                                            {


                                                do
                                                {
                                                    DataRow dr = tbl.NewRow();
                                                    // Each cell under a header is copied as a string,
                                                    // and empty cells become "", so every DataTable
                                                    // value is a non-null string.
                                                    for (int k = 0; k < tbl.Columns.Count; k++)
                                                    {
                                                        if (sheet.Cells[rowIndex, k + 1].Value == null)
                                                        {
                                                            dr[k] = "";
                                                        }
                                                        else
                                                        {
                                                            dr[k] = sheet.Cells[rowIndex, k + 1].Value.ToString();
                                                        }
                                                    }


                                                    tbl.Rows.Add(dr);
                                                    rowIndex++;

                                                }
                                                while (sheet.Cells[rowIndex, colIndex].Value != "" && sheet.Cells[rowIndex, colIndex].Value != null || sheet.Cells[rowIndex, colIndex + 12].Value != "" && sheet.Cells[rowIndex, colIndex + 12].Value != null || sheet.Cells[rowIndex, colIndex + 1].Value != "" && sheet.Cells[rowIndex, colIndex + 1].Value != null);
                                            }
                                        }

                                        // From here rowIndex indexes DataTable rows from 0, not
                                        // sheet rows.
                                        rowIndex = 0;


                                        // The do-while runs once before its condition is checked,
                                        // so a sheet with no data rows makes Rows[0] throw, and
                                        // the catch below reports that as the error message.
                                        do
                                        {
                                            string Make = tbl.Rows[rowIndex]["Make"].ToString();
                                            string Model = tbl.Rows[rowIndex]["Model"].ToString();
                                            string Trim = tbl.Rows[rowIndex]["Trim"].ToString();
                                            string Engine = tbl.Rows[rowIndex]["Engine"].ToString();
                                            string Transmission = tbl.Rows[rowIndex]["Transmission"].ToString();
                                            // Each imported product gets this fixed condition
                                            // code, whatever the sheet says.
                                            string Condition = "GQUP";
                                            string Product = tbl.Rows[rowIndex]["Product Name"].ToString();
                                            // Description is filled from the same "Product Name"
                                            // column as Name.
                                            string Description = tbl.Rows[rowIndex]["Product Name"].ToString();
                                            string Component = tbl.Rows[rowIndex]["Component"].ToString();
                                            string PriceText = tbl.Rows[rowIndex]["Price"].ToString();

                                            decimal RegularPrice = new decimal();

                                            // A blank price leaves RegularPrice at 0; text that is
                                            // not a number makes Convert.ToDecimal throw, which
                                            // ends the import through the catch block.
                                            if (PriceText != "" && PriceText != null)
                                            {
                                                RegularPrice = Convert.ToDecimal(PriceText);
                                            }

                                            // SalePrice = RegularPrice × the CostPrice app setting
                                            // × 1.35. For example, Price "200" with CostPrice
                                            // "1.1" gives 200 × 1.1 × 135 / 100 = 297. A missing
                                            // CostPrice setting converts to 0, making SalePrice 0.
                                            decimal SalePrice = RegularPrice * Convert.ToDecimal(System.Configuration.ConfigurationManager.AppSettings["CostPrice"]) * 135 / 100;



                                            // The user and then the vendor are looked up again for
                                            // every row; if either is missing, the access to .id
                                            // throws and stops the import.
                                            Guid UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;




                                            int VendorId = db.tblVendors.Where(x => x.idUser == UserId).FirstOrDefault().id;

                                            // An existing product is matched by exact name within
                                            // this vendor, so a renamed product in the sheet
                                            // creates a new record instead of updating one.
                                            var ExistingProduct = db.tblProductMgmts.Where(x => x.Name == Product && x.idVendor == VendorId).FirstOrDefault();
                                            // The component must already exist (matched
                                            // case-insensitively); an unknown name makes this line
                                            // throw and ends the import.
                                            int idComponent = db.tblComponentCategoryMgmts.Where(x => x.Name.ToLower() == Component.ToLower()).FirstOrDefault().id;
                                            int ProductId = 0;
                                            // SaveChanges runs right away so the new id can be
                                            // used for the vehicle links below. Each row is
                                            // committed on its own, so a failure on a later row
                                            // leaves earlier rows saved.
                                            if (ExistingProduct == null)
                                            {
                                                tblProductMgmt obj = new tblProductMgmt();
                                                obj.Name = Product;
                                                obj.Description = Description;
                                                obj.Condition = Condition;
                                                obj.idComponent = idComponent;
                                                obj.RegularPrice = RegularPrice;
                                                obj.SalePrice = SalePrice;
                                                obj.IsDeleted = false;
                                                obj.idVendor = VendorId;
                                                obj.CreatedBy = User.Identity.Name;
                                                obj.CreatedDate = DateTime.Now;
                                                db.tblProductMgmts.Add(obj);
                                                db.SaveChanges();
                                                ProductId = obj.id;
                                            }
                                            else
                                            {
                                                // An update overwrites the fields from the sheet,
                                                // clears IsDeleted, and stamps ModifiedBy and
                                                // ModifiedDate, leaving the original creation fields
                                                // as they were.
                                                ExistingProduct.Name = Product;
                                                ExistingProduct.Description = Description;
                                                ExistingProduct.Condition = Condition;
                                                ExistingProduct.Name = Product;
                                                ExistingProduct.idComponent = idComponent;
                                                ExistingProduct.RegularPrice = RegularPrice;
                                                ExistingProduct.SalePrice = SalePrice;
                                                ExistingProduct.IsDeleted = false;
                                                ExistingProduct.idVendor = VendorId;
                                                ExistingProduct.ModifiedBy = User.Identity.Name;
                                                ExistingProduct.ModifiedDate = DateTime.Now;
                                                // Marking the entry Modified makes SaveChanges write
                                                // every column of the product, not only the fields
                                                // changed above.
                                                db.Entry(ExistingProduct).State = System.Data.Entity.EntityState.Modified;
                                                db.SaveChanges();
                                                ProductId = ExistingProduct.id;

                                            }

                                            int idMake = 0;
                                            int idModel = 0;
                                            int idTrim = 0;
                                            int idEngine = 0;
                                            int idTransmission = 0;


                                            // The make must already exist, since makes are never
                                            // created here; an unknown make throws and ends the
                                            // import.
                                            idMake = db.tblMakeMgmts.Where(x => x.Make == Make).FirstOrDefault().id;

                                            // Models are matched by name only, so an existing
                                            // model is reused even if it belongs to a different
                                            // make. Only newly created models take this row's
                                            // idMake.
                                            if (db.tblModelMgmts.Any(x => x.Name == Model))
                                            {
                                                idModel = db.tblModelMgmts.Where(x => x.Name == Model).FirstOrDefault().id;
                                            }
                                            else
                                            {
                                                tblModelMgmt objModel = new tblModelMgmt();
                                                objModel.Name = Model;
                                                objModel.idMake = idMake;
                                                // New models get a fixed Seq of 250.
                                                objModel.Seq = 250;
                                                objModel.CreatedBy = User.Identity.Name;
                                                objModel.CreatedDate = DateTime.Now;
                                                db.tblModelMgmts.Add(objModel);
                                                db.SaveChanges();
                                                idModel = objModel.id;
                                            }

                                            // Trims and engines are also created on first sight,
                                            // matched by exact name.
                                            if (db.tblTrimMgmts.Any(x => x.Trim == Trim))
                                            {
                                                idTrim = db.tblTrimMgmts.Where(x => x.Trim == Trim).FirstOrDefault().id;
                                            }
                                            else
                                            {
                                                tblTrimMgmt objTrim = new tblTrimMgmt();
                                                objTrim.Trim = Trim;
                                                objTrim.CreatedBy = User.Identity.Name;
                                                objTrim.CreatedDate = DateTime.Now;
                                                db.tblTrimMgmts.Add(objTrim);
                                                db.SaveChanges();
                                                idTrim = objTrim.id;
                                            }

                                            if (db.tblEngines.Any(x => x.Name == Engine))
                                            {
                                                idEngine = db.tblEngines.Where(x => x.Name == Engine).FirstOrDefault().id;
                                            }
                                            else
                                            {
                                                tblEngine objEngine = new tblEngine();
                                                objEngine.Name = Engine;
                                                objEngine.CreatedBy = User.Identity.Name;
                                                objEngine.CreatedDate = DateTime.Now;
                                                db.tblEngines.Add(objEngine);
                                                db.SaveChanges();
                                                idEngine = objEngine.id;
                                            }

                                            // Transmission names are compared after trimming
                                            // whitespace on both sides, and the transmission must
                                            // already exist, or the access to .id throws.
                                            idTransmission = db.tblTransmissions.Where(x => x.Name.Trim() == Transmission.Trim()).FirstOrDefault().id;





                                            // The model/trim/engine/transmission combination is
                                            // reused if present, or created and saved so its id
                                            // can be referenced by the next two records.
                                            var ModelTrimEngineTransmissions = db.tblModelTrimEngineTransmissions.Where(x => x.idModel == idModel && x.idTrim == idTrim && x.idEngine == idEngine && x.idTransmission == idTransmission).FirstOrDefault();
                                            if (ModelTrimEngineTransmissions == null)
                                            {
                                                tblModelTrimEngineTransmission obj = new tblModelTrimEngineTransmission();
                                                obj.idModel = idModel;
                                                obj.idTrim = idTrim;
                                                obj.idEngine = idEngine;
                                                obj.idTransmission = idTransmission;
                                                db.tblModelTrimEngineTransmissions.Add(obj);
                                                db.SaveChanges();
                                                ModelTrimEngineTransmissions = obj;
                                            }


                                            // Links the product to this vehicle combination with
                                            // model-year id 31. The lookup first makes sure that
                                            // re-importing the same row adds no duplicate link.
                                            var ProductVehicle = db.tblProductVehicles.Where(x => x.idProduct == ProductId && x.idMake == idMake && x.idMakeModel == idModel && x.idModelTrimTransmission == ModelTrimEngineTransmissions.id && x.idModelYear == 31).FirstOrDefault();
                                            if (ProductVehicle == null)
                                            {
                                                tblProductVehicle obj = new tblProductVehicle();
                                                obj.idProduct = ProductId;
                                                obj.idMake = idMake;
                                                obj.idMakeModel = idModel;
                                                obj.idModelTrimTransmission = ModelTrimEngineTransmissions.id;
                                                obj.idModelYear = 31;
                                                db.tblProductVehicles.Add(obj);
                                                db.SaveChanges();
                                            }



                                            // Records the same combination for year id 31, again
                                            // only if it does not already exist.
                                            var idTablemodelTrimEngineTransmissionYear = db.tblModelTrimEngineTransmissionYears.Where(x => x.idModel == idModel && x.idTrim == idTrim && x.idEngine == idEngine && x.idTransmission == idTransmission && x.idYear == 31).FirstOrDefault();
                                            if (idTablemodelTrimEngineTransmissionYear == null)
                                            {
                                                tblModelTrimEngineTransmissionYear obj = new tblModelTrimEngineTransmissionYear();
                                                obj.idModel = idModel;
                                                obj.idTrim = idTrim;
                                                obj.idEngine = idEngine;
                                                obj.idTransmission = idTransmission;
                                                obj.idYear = 31;
                                                obj.idModelTrimTransmission = ModelTrimEngineTransmissions.id;
                                                db.tblModelTrimEngineTransmissionYears.Add(obj);
                                                db.SaveChanges();
                                            }

                                            // The loop stops at the end of the table, or at the
                                            // first row whose Make is empty, even if later rows
                                            // hold data.
                                            rowIndex++;
                                        }
                                        while (tbl.Rows.Count != rowIndex && !string.IsNullOrEmpty(tbl.Rows[rowIndex]["Make"].ToString()));

                                        // Set only after every row has been processed; TempData
                                        // keeps these values across the redirect.
                                        TempData["success"] = 2;
                                        TempData["message"] = "File Import Successfully";

                                    }

                                    else
                                    {
                                        // Reached when the workbook has worksheets but none is
                                        // named "sheet1".
                                        TempData["error"] = 1;
                                        TempData["message"] = "Please enter valid sheet name.";
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from reading the file or from a row lookup ends up here,
                        // and its text is shown to the user, while rows already saved stay in the
                        // database.
                        TempData["error"] = 1;
                        TempData["message"] = ex.Message;
                    }
                }
                else
                {
                    // Set for files whose extension is not exactly .xls, .xlsx or .xlsm.
                    TempData["error"] = 1;
                    TempData["message"] = "Import file is not Excel File";
                }

            }
            // Every path, success or error, ends on the AddItem page.
            return RedirectToAction("AddItem", "vendor");
           
        }
        #endregion

        /// <summary>
        /// Shape for Newtonsoft.Json to fill from a captcha verification reply; the JSON attributes
        /// map the wire names onto these properties.
        /// </summary>
        public class CaptchaResponse
        {
            /// <summary>
            /// Success is typed as string, so a JSON true or false arrives as text rather than a
            /// bool.
            /// </summary>
            [JsonProperty("success")]
            public string Success
            {
                get;
                set;
            }
            /// <summary>
            /// The hyphenated wire name "error-codes" cannot be a C# identifier, so the attribute
            /// maps it onto ErrorCodes.
            /// </summary>
            [JsonProperty("error-codes")]
            public List<string> ErrorCodes
            {
                get;
                set;
            }

        }
    }

    #endregion
}

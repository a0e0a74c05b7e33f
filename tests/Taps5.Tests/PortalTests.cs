using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Taps5.Tests
{
    public class PortalTests
    {
        static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        // A product made in the back office, with its vendor when given; returns its id.
        static int CreateProduct(string name, string idVendor = "")
        {
            var admin = new Site();
            admin.SignInAs("Admin");
            var made = admin.Json("/FrontTaps/Product/CreateProduct", "idForVehicleSave", "0", "Name", name, "idComponent", "1",
                "RegularPrice", "10", "SalePrice", "0", "Condition", "Used", "Weight", "2", "idVendor", idVendor);
            Assert.Equal(1, (int)made["success"]);
            return (int)admin.Json("/FrontTaps/Product/GetAllProductBySearch", "q", name).Single()["id"];
        }

        // The storefront's order: the signed-in customer adds the product to the cart, picks a new delivery address
        // and places the order; returns the order id.
        static int PlaceOrder(Site customer, int idProduct, string address)
        {
            Assert.Equal(1, (int)customer.Json("/Cart/AddtoCart", "id", idProduct.ToString())["success"]);
            customer.Json("/Address/CreateDeliveryAddress", "Name", "Ali", "ContactNo", "0123", "idState", "1", "idCity", "1", "Address", address);
            var idAddress = customer.Json("/Address/GetAllDeliveryAddress").Single()["id"];
            customer.Get("/OrderSummary/SetDeliveryAddres?id=" + idAddress);
            var placed = customer.Json("/Order/PlaceOrder", "PaymentMethod", "Cash");
            Assert.Equal(1, (int)placed["success"]);
            return (int)placed["OrderId"];
        }

        [Fact]
        public void LogisticListsOrderItemsAndChangesTheirStatus()
        {
            var admin = new Site();
            admin.SignInAs("Admin");
            string vendorUser = Unique("v") + "@taps.test", pickup = Unique("Pickup ");
            admin.Json("/FrontTaps/Vendor/CreateVendor", "UserName", vendorUser, "Password", "Secret#123", "VendorCode", vendorUser, "BillingAddress1", pickup);
            var idVendor = admin.Json("/FrontTaps/Vendor/GetAllVendor").Single(v => (string)v["UserName"] == vendorUser)["id"];
            int idProduct = CreateProduct(Unique("Bumper "), idVendor.ToString());
            var customer = new Site();
            customer.SignInAs(null);
            string address = Unique("Jalan ");
            int idOrder = PlaceOrder(customer, idProduct, address);

            var logistic = new Site();
            logistic.SignInAs("Logistic");
            Assert.Contains("<h2>Logistic</h2>", logistic.GetText("/TapsAdmin/Logistic/Index"));
            var item = logistic.Json("/TapsAdmin/Logistic/GetOrderItems").Single(x => (int)x["OrderId"] == idOrder);
            Assert.Equal("New", (string)item["Status"]);
            Assert.Equal(address, (string)item["ShippingAddress"]);
            Assert.Equal(pickup, (string)item["PickupAddress"]);
            Assert.Equal(135m, (decimal)item["PriceInclTax"]);

            Assert.True((bool)logistic.Json("/TapsAdmin/Logistic/UpdateOrderStatus", "id", "5", "updateIds", item["id"].ToString()));
            item = logistic.Json("/TapsAdmin/Logistic/GetOrderItems").Single(x => (int)x["OrderId"] == idOrder);
            Assert.Equal("Delivered", (string)item["Status"]);
            // An unknown item: the exception's text comes back.
            Assert.Contains("NullReferenceException", (string)logistic.Json("/TapsAdmin/Logistic/UpdateOrderStatus", "id", "5", "updateIds", "-1"));
            // The portal is for the Logistic role only.
            Assert.Equal(HttpStatusCode.Found, customer.Get("/TapsAdmin/Logistic/GetOrderItems").StatusCode);
        }

        [Fact]
        public void WorkshopListsOnlyItsOwnOrders()
        {
            string name = Unique("Radiator ");
            int idProduct = CreateProduct(name);
            var workshop = new Site();
            string user = workshop.SignInAs("Workshop");
            int idOrder = PlaceOrder(workshop, idProduct, "Jalan 1");
            var other = new Site();
            other.SignInAs(null);
            PlaceOrder(other, idProduct, "Jalan 2");

            Assert.Contains("<h2>Workshop</h2>", workshop.GetText("/TapsAdmin/WorkShop/Index"));
            var item = workshop.Json("/TapsAdmin/WorkShop/GetAllOrderByUser").Single();
            Assert.Equal(idOrder, (int)item["OrderId"]);
            Assert.Equal(idProduct, (int)item["ProductId"]);
            Assert.Equal(name, (string)item["ProductName"]);
            Assert.Equal(user, (string)item["CustomerName"]);
            Assert.Equal(135m, (decimal)item["UnitPriceInclTax"]);
            // The answer is refused to GET, and the portal to users without the Workshop role.
            Assert.Equal(HttpStatusCode.InternalServerError, workshop.Get("/TapsAdmin/WorkShop/GetAllOrderByUser").StatusCode);
            Assert.Equal(HttpStatusCode.Found, other.Get("/TapsAdmin/WorkShop/Index").StatusCode);
        }
    }
}

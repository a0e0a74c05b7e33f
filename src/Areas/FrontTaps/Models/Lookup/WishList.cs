/*
 * Holds one wishlist entry for a user: make/model, component, condition, price, delivery price and
 * warranty. It also holds two child lists, products and offers. It has no behaviour, and the lists
 * are not created here, so they stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Taps5.Models.Lookup;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class WishList
    {
        public int id { get; set; }
        public Guid idUser { get; set; }
        public Nullable<DateTime> CreatedDate { get; set; }
        public string MakeModel { get; set; }
        public string MakeName { get; set; }
        public string Condition { get; set; }
        public string ComponentName { get; set; }
        public int idComponent { get; set; }
        public int idProduct { get; set; }
        public int idWishlistOffer { get; set; }
        public int idWishlist { get; set; }
        public decimal Price { get; set; }
        public decimal DeliveryPrice { get; set; }
        public Nullable<int> Warranty { get; set; }
        /// <summary>
        /// A reader of this list must check for null, since nothing in this class sets it.
        /// </summary>
        public List<ProductMgmtList> Product { get; set; }
        public List<WishlistOfferList> WishlistOffer { get; set; }

    }
}

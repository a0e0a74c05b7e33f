/*
 * Status lookup row; orders and order items both refer to it by id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblOrderStatu
    {
        [Key]
        public int id { get; set; }
        public string OrderStatus { get; set; }
    }
}

/*
 * Maps one review by a user on a product. Rate is stored as a string, and no navigation properties
 * are declared for idProduct or idUser.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblUserReview
    {
        [Key]
        public int id { get; set; }
        public int idProduct { get; set; }
        public Guid idUser { get; set; }
        public string Review { get; set; }
        public string Rate { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}

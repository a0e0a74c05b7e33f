/*
 * Row with an int key and a FullName, and no other columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblAuthorizedCompany
    {
        [Key]
        public int id { get; set; }
        public string FullName { get; set; }
    }
}

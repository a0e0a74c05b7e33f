/*
 * Category row with an int key and a Name; tblComponentCategoryMgmt rows sit under it through
 * idCategory.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblCategoryMgmt
    {
        [Key]
        public int id { get; set; }
        public string Name { get; set; }
    }
}

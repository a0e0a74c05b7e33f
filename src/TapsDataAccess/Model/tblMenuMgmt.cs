/*
 * Menu row that holds only a label; structure and meta rows point to it by idMenu.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblMenuMgmt
    {
        [Key]
        public int id { get; set; }
        public string MenuLabel { get; set; }
    }
}

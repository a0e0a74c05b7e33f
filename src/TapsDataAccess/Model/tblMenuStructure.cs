/*
 * Places a page inside a menu, with required links to both the menu and the page. idParent is a
 * nullable column with no mapped relation. Depth is required, LeftNumber and RightNumber are
 * optional numbers, and the row also stores the entry's label and title.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblMenuStructure
    {
        [Key]
        public int id { get; set; }
        public int idMenu { get; set; }
        public int idPage { get; set; }
        public int? idParent { get; set; }
        public int Depth { get; set; }
        public int? LeftNumber { get; set; }
        public int? RightNumber { get; set; }
        public string NavigationLabel { get; set; }
        public string TitleAttribute { get; set; }

        [ForeignKey("idMenu")]
        public virtual tblMenuMgmt tblMenuMgmt { get; set; }
        [ForeignKey("idPage")]
        public virtual tblPageMgmt tblPageMgmt { get; set; }
    }
}

/*
 * FAQ or help entry made of a Type, a Description and a nullable Seq number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblFaqHelp
    {
        [Key]
        public int id { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public int? Seq { get; set; }
    }
}

/*
 * Media entry with file name, name, author, description and caption; tblProductImage rows refer to
 * it by idMedia. AltText is a nullable int column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblMediaMgmt
    {
        [Key]
        public int id { get; set; }
        public string FileName { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string Caption { get; set; }
        public int? AltText { get; set; }
    }
}

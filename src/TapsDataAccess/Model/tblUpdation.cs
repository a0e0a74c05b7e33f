/*
 * Maps a row recording a table name and an optional date and time of its update.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblUpdation
    {
        [Key]
        public int id { get; set; }
        public string TableName { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
    }
}

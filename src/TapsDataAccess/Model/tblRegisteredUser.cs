/*
 * Maps a row pairing a user Guid, idUser, with two email strings. The row's key is the separate
 * int id, not idUser.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblRegisteredUser
    {
        [Key]
        public int id { get; set; }
        public Guid idUser { get; set; }
        public string Email1 { get; set; }
        public string Email2 { get; set; }
    }
}

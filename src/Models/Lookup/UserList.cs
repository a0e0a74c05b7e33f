/*
 * Holds a user record keyed by a Guid UserId, with user name, name, email, MatriculationNo, ICNo,
 * faculty, bank and account strings, an int RegisterId and a Password string.
 */
using System;
using System.Linq;

namespace Taps5.Models.Lookup
{
    public class UserList
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string MatriculationNo { get; set; }
        public string ICNo { get; set; }
        public string FacultyName { get; set; }
        public string BankName { get; set; }
        public string AccountNo { get; set; }
        public int RegisterId { get; set; }
        public string Password { get; set; }
    }
}

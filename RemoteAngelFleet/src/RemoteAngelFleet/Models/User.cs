/*
 * SQLite-mapped user record whose integer key the database assigns on insert, stored with a
 * username and password.
 */
using DorteTia.Mobile.DataAccess;
using SQLite;
using Alrifen.InfoSmartCity.Common.Model.Integration;

namespace RemoteAngelFleet.Models
{
    public class User
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}

/*
 * Data access for stored User records, with all behaviour inherited from DataAccess<User>.
 */
using DorteTia.Mobile.DataAccess;
using RemoteAngelFleet.Models;
using SQLite;
using Alrifen.InfoSmartCity.Common.Model.Integration;
namespace RemoteAngelFleet.Data
{
    public class UserData : DataAccess<User>
    {
    }
}

using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;

namespace DorteTia.Mobile.DataAccess
{
    /// <summary>
    /// Stores items of one type in the SQLite database whose path the platform's
    /// IGetConnectionString gives.
    /// </summary>
    public class DataAccess<T> where T : class, new()
    {
        private readonly SQLiteConnection _connection;

        public DataAccess()
        {
            _connection = new SQLiteConnection(DependencyService.Get<IGetConnectionString>().GetConnectionString());
            _connection.CreateTable<T>();
        }

        public List<T> GetItems()
        {
            return _connection.Table<T>().ToList();
        }

        public int PostItem(T item)
        {
            return _connection.Insert(item);
        }

        public int DeleteAll<TItem>()
        {
            return _connection.DeleteAll<TItem>();
        }
    }
}

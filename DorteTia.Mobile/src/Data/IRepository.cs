/*
 * Synchronous repository contract for SQLite entity classes with a parameterless constructor;
 * reads take an id or expression predicates, and writes return an int.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite;
using DorteTia.Mobile.Data;

namespace DorteTia.Mobile.Data 
{
    public interface IRepository<T> where T : class, new()
    {
		List<T> Get ();

		T Get (int id);

		List<T> Get<TValue> (Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null);

		T Get (Expression<Func<T, bool>> predicate);

		AsyncTableQuery<T> AsQueryable ();

		int Insert (T entity);

		int Update (T entity);

		int Delete (T entity);
    }
}

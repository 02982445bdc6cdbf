/*
 * Extends the synchronous repository with task-returning forms of the Get, Insert, Update and
 * Delete methods, so implementers must supply both; AsQueryable has no async form.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DorteTia.Mobile.Data;

namespace DorteTia.Mobile.Data 
{
    public interface IRepositoryAsync<T> : IRepository<T>
        where T : class, new()
    {
		Task<List<T>> GetAsync();

		Task<T> GetAsync(int id);

		Task<List<T>> GetAsync<TValue>(Expression<Func<T, bool>> predicate = null,
			Expression<Func<T, TValue>> orderBy = null);

		Task<T> GetAsync(Expression<Func<T, bool>> predicate);

		Task<int> InsertAsync(T entity);

		Task<int> UpdateAsync(T entity);

		Task<int> DeleteAsync(T entity);
    }
}

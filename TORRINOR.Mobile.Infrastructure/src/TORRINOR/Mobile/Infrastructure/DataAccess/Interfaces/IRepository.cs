/*
 * Declares a store of entities keyed by a comparable id. It offers queries through IQueryable,
 * lookup by id, the first or all matches of a specification, adding one or many entities, removing
 * one, and clearing all.
 */
using System.Collections.Generic;
using System.Linq;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces
{
	public interface IRepository<TId, TEntity> where TEntity : IEntity<TId> where TId : System.IComparable<TId>
	{
		IQueryable<TEntity> Items();

		TEntity GetById(TId id);

		TEntity Get(ISpecification<TEntity> spec);

		IEnumerable<TEntity> GetAll(ISpecification<TEntity> spec);

		void Add(TEntity entity);

		void Add(IEnumerable<TEntity> entities);

		void Remove(TEntity entity);

		void Clear();

	}
}

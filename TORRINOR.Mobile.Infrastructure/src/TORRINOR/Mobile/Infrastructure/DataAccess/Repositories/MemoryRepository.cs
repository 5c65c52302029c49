/*
 * Stores entities in a plain list with no database behind it and offers the same query and write
 * calls as the SQLite repositories. Lookups scan the list in insertion order and return the first
 * match, or the type's default when nothing matches.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Repositories
{
    public class MemoryRepository<TEntity> where TEntity : IEntity<int>
    {
        protected List<TEntity> _items = new List<TEntity>();

        public IQueryable<TEntity> Items()
        {
            return _items.AsQueryable();
        }

        public TEntity GetById(int id)
        {
            return _items.FirstOrDefault(x => x.Id == id);
        }
        
        public TEntity Get(ISpecification<TEntity> spec)
        {
            return _items.FirstOrDefault(spec.IsSatisfiedBy);
        }

        public IEnumerable<TEntity> GetAll(ISpecification<TEntity> spec)
        {
            // The Where is lazy: it runs when enumerated, sees later adds and removes, and throws
            // if the list changes during enumeration.
            return _items.Where(spec.IsSatisfiedBy);
        }

        public void Add(TEntity entity)
        {
            _items.Add(entity);
        }

        public void Add(IEnumerable<TEntity> entities)
        {
            entities.ForEach(x => _items.Add(x));
        }

        public void Remove(TEntity entity)
        {
            _items.Remove(entity);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}

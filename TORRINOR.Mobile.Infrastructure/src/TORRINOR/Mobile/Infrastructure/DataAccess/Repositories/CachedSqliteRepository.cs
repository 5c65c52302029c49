/*
 * Keeps an in-memory list of every entity on top of the SQLite repository, so reads are answered
 * from memory while writes go to both the list and the database. Init fills the list on first use,
 * and every override except Items calls it first. Items returns the list once it exists and falls
 * back to the database before that.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Repositories
{
    public class CachedSqliteRepository<TEntity> : SqliteRepository<TEntity> where TEntity : IEntity<int>, new()
    {
        private List<TEntity> _cachedItems;

        public CachedSqliteRepository(IDbContext dbContext) : base(dbContext)
        {
        }
        
        public void Init()
        {
            if (_cachedItems == null)
            {
                // Items still runs the base query here because the cache is null, so this loads
                // the whole table once.
                _cachedItems = Items().ToList();
            }
        }

        public override void Add(TEntity entity)
        {
            Init();
            _cachedItems.Add(entity);
            base.Add(entity);
        }

        public override void Add(IEnumerable<TEntity> entities)
        {
            Init();
            _cachedItems.AddRange(entities);
            base.Add(entities);
        }

        public override void Clear()
        {
            Init();
            _cachedItems.Clear();
            base.Clear();
        }

        public override TEntity Get(ISpecification<TEntity> spec)
        {
            Init();
            return _cachedItems.FirstOrDefault(spec.IsSatisfiedBy);
        }

        public override IEnumerable<TEntity> GetAll(ISpecification<TEntity> spec)
        {
            Init();
            // ToList returns a snapshot, so later writes do not change a result already handed
            // out.
            return _cachedItems.Where(spec.IsSatisfiedBy).ToList();
        }

        public override TEntity GetById(int id)
        {
            Init();
            return _cachedItems.FirstOrDefault(x => x.Id == id);
        }

        public override IQueryable<TEntity> Items()
        {
            return _cachedItems != null ? _cachedItems.AsQueryable() : base.Items();
        }

        public override void Remove(TEntity entity)
        {
            Init();
            // List.Remove drops the first element equal to entity by the type's Equals, and leaves
            // the list unchanged if none matches.
            _cachedItems.Remove(entity);
            base.Remove(entity);
        }
    }
}

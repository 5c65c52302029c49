/*
 * Generic insert, read and delete over one sqlite-net table per entity type, with every database
 * call wrapped in IDbContext.RunDbOperation. Inserts pass true as its second argument, while reads
 * and deletes use its default. Specification lookups pass IsSatisfiedBy as a method group, which
 * C# cannot turn into an expression tree, so they filter enumerated rows in memory. GetById uses a
 * lambda that sqlite-net can translate into a SQL WHERE clause.
 */
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using System.Linq.Expressions;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;
using SQLite;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Repositories
{
    public class SqliteRepository<TEntity> where TEntity : IEntity<int>, new()
    {
        private readonly IDbContext _dbContext;

        public SqliteRepository(IDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public virtual void Add(TEntity entity)
        {
            _dbContext.RunDbOperation(() => _dbContext.Db.Insert(entity), true);
        }

        public virtual void Add(IEnumerable<TEntity> entities)
        {
            _dbContext.RunDbOperation(() => _dbContext.Db.InsertAll(entities), true);
        }

        public virtual void Clear()
        {
            // Deletes every row of TEntity's table.
            _dbContext.RunDbOperation(() => _dbContext.Db.DeleteAll<TEntity>());
        }

        public virtual TEntity Get(ISpecification<TEntity> spec)
        {
            return _dbContext.RunDbOperation(() =>
            {
                // Rows are read one by one until the first row the specification accepts, or the
                // default when none does.
                return _dbContext.Db.Table<TEntity>().FirstOrDefault(spec.IsSatisfiedBy);
            });
        }

        public virtual IEnumerable<TEntity> GetAll(ISpecification<TEntity> spec)
        {
            // Filters the whole table in memory and builds the list before returning.
            return Items().Where(spec.IsSatisfiedBy).ToList();
        }

        public virtual TEntity GetById(int id)
        {
            return _dbContext.RunDbOperation(() =>
            {
                TableQuery<TEntity> q = _dbContext.Db.Table<TEntity>();
                // The comparison uses the Id from IEntity<int>, and a missing row gives
                // default(TEntity).
                var a = q.FirstOrDefault(x => x.Id == id);
                return a;
            });
        }

        public virtual IQueryable<TEntity> Items()
        {
            return _dbContext.RunDbOperation(() => _dbContext.Db.Table<TEntity>().AsQueryable());
        }

        public virtual void Remove(TEntity entity)
        {
            // sqlite-net deletes the row by the entity's primary key.
            _dbContext.RunDbOperation(() => _dbContext.Db.Delete(entity));
        }
    }
}

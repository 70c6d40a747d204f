/*
 * Gives each entity repository the same upsert, delete and lookup methods. Each subclass supplies
 * the query and its eager loads through GetAllIncludedQueryable. Lookups take plain delegates
 * rather than expressions, so rows are loaded with their includes and then filtered in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DBConnection.Models;
using DBConnection.Repositories.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DBConnection.Repositories;

public abstract class BaseRepository<TEntityType> : IRepository<TEntityType> 
    where TEntityType : BaseEntity
{
    protected readonly AppDbContext DbContext;
    
    
    protected abstract IQueryable<TEntityType> GetAllIncludedQueryable();

    /// <summary>
    /// Reads the key property names from the Entity Framework model, then reads their values by
    /// reflection. For example, an Author with Url "a" gives the array ["a"].
    /// </summary>
    private object ?[] ?GetPrimaryKey(TEntityType entity) => 
        DbContext.Model.FindEntityType(typeof(TEntityType))?.FindPrimaryKey()?.Properties
                .Select(p => p.Name)
                .Select(p => entity.GetType().GetProperty(p)?.GetValue(entity, null))
                .ToArray();

    public BaseRepository(AppDbContext dbContext)
    {
        DbContext = dbContext;
    }
    
    /// <summary>
    /// This only marks the entity for removal, and nothing is deleted until the context is saved.
    /// </summary>
    public virtual TEntityType Delete(TEntityType entity)
    {
        DbContext.Set<TEntityType>().Remove(entity);
        return entity;
    }
    public virtual async Task<TEntityType> Upsert(TEntityType entity)
    {
        // ContainsAsync matches by key. A stored row receives the incoming scalar values while its
        // navigations stay as stored, and the incoming instance is returned rather than the
        // tracked one.
        if (await DbContext.Set<TEntityType>().ContainsAsync(entity))
        {
            var dbEntity = await GetIncluded(entity);
            DbContext.Entry(dbEntity!).CurrentValues.SetValues(entity);
        }
        else
        {
            DbContext.Set<TEntityType>().Add(entity);
        }

        await DbContext.SaveChangesAsync();
        return entity;
    }

    public virtual async Task<IEnumerable<TEntityType>> GetAllIncluded()
    {
        return await GetWhereIncluded(i => true);
    }

    public virtual async Task<TEntityType> GetIncluded(TEntityType entity)
    {
        // SequenceEqual compares the key arrays element by element with Equals, so boxed strings
        // and ints match by value.
        return await GetIncluded(dbEntity => GetPrimaryKey(dbEntity) !.SequenceEqual(GetPrimaryKey(entity)!))!;
    }
    
    public virtual async Task<TEntityType> GetIncluded(Func<TEntityType, bool> predicate)
    {
        return GetAllIncludedQueryable().FirstOrDefault(predicate)!;
    }
    
    public virtual async Task<IEnumerable<TEntityType>> GetWhereIncluded(Func<TEntityType, bool> predicate)
    {
        return GetAllIncludedQueryable().AsEnumerable().Where(predicate);
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DBConnection.Models;

namespace DBConnection.Repositories.Interfaces;

/// <summary>
/// CRUD for an audited entity, loading the navigations its repository includes.
/// </summary>
public interface IRepository<TEntityType>
    where TEntityType : BaseEntity
{
    TEntityType Delete(TEntityType entity);
    Task<TEntityType> Upsert(TEntityType entity);
    Task<IEnumerable<TEntityType>> GetAllIncluded();
    Task<TEntityType> GetIncluded(TEntityType entity);
    Task<TEntityType> GetIncluded(Func<TEntityType, bool> predicate);
    Task<IEnumerable<TEntityType>> GetWhereIncluded(Func<TEntityType, bool> predicate);
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DBConnection.Models;

namespace DBConnection.Repositories.Interfaces;

/// <summary>
/// Repository of novels, with lookups by Guid, Url, title and tag.
/// </summary>
public interface INovelRepository : IRepository<Novel>
{
    Task<Novel> GetNovel(Guid guid);
    Task<Novel> GetNovel(string url);
    Task<IEnumerable<Novel>> LookupNovelsByName(string name);
    Task<IEnumerable<Novel>> LookupNovelsByTag(string tag);
}

/*
 * Reads authors together with their novels. BaseRepository builds its lookups and upserts on top
 * of this query, and NovelRepository uses it to find an existing author by Url.
 */
using System.Linq;
using DBConnection.Models;
using DBConnection.Repositories.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DBConnection.Repositories;

public class AuthorRepository : BaseRepository<Author>, IAuthorRepository
{
    public AuthorRepository(AppDbContext dbContext) 
        : base(dbContext)
    {
    }

    protected override IQueryable<Author> GetAllIncludedQueryable() =>
        DbContext.Authors
            .Include(i => i.Novels);

}

/*
 * Reads tags together with their novels. NovelRepository uses this through GetIncluded to reuse a
 * stored tag with the same value.
 */
using System.Linq;
using DBConnection.Models;
using DBConnection.Repositories.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DBConnection.Repositories;

public class TagRepository : BaseRepository<Tag>, ITagRepository
{
    public TagRepository(AppDbContext dbContext)
        : base(dbContext)
    {
    }

    protected override IQueryable<Tag> GetAllIncludedQueryable() =>
        DbContext.Tags
            .Include(i => i.Novels);
}

/*
 * Saves a scraped novel so that its author, tags and chapters reuse stored rows instead of
 * inserting duplicates. It also offers lookups by Guid, Url, title and tag. Upsert resolves each
 * related entity through the author and tag repositories, or by chapter Url, then replaces the
 * novel's collections and saves once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DBConnection.Models;
using DBConnection.Repositories.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace DBConnection.Repositories;

public class NovelRepository : BaseRepository<Novel>, INovelRepository
{
    private readonly IAuthorRepository _authorRepository;
    private readonly ITagRepository _tagRepository;

    public NovelRepository(AppDbContext dbContext, IAuthorRepository authorRepository, ITagRepository tagRepository) 
        : base(dbContext)
    {
        _authorRepository = authorRepository;
        _tagRepository = tagRepository;
    }

    public override async Task<Novel> Upsert(Novel entity)
    {
        // A stored novel comes back tracked with its author, chapters and tags; otherwise the
        // incoming object itself is saved. Tags and Chapters on the input must not be null,
        // because both are iterated.
        var dbEntity = await GetIncluded(entity) ?? entity;
        // A stored novel takes the incoming fields; its Guid and audit times stay as stored.
        dbEntity.Title = entity.Title;
        dbEntity.LastUpdated = entity.LastUpdated;
        dbEntity.DatePosted = entity.DatePosted;
        dbEntity.Author = await _authorRepository.GetIncluded(entity.Author) ?? entity.Author;

        var newTags = new List<Tag>();
        foreach (var tag in entity.Tags)
        {
            newTags.Add(await _tagRepository.GetIncluded(tag) ?? tag);
        }

        dbEntity.Tags.Clear();
        dbEntity.Tags = newTags;

        var newChapters = new List<Chapter>();
        foreach (var chapter in entity.Chapters.ToList())
        {
            // An existing chapter keeps its stored content, number, posting date and fetch time,
            // and only Name and DateUpdated are taken from the input.
            var existingChapter = await DbContext.Chapters.FindAsync(chapter.Url);
            if (existingChapter is null)
            {
                newChapters.Add(chapter);
            }
            else
            {
                existingChapter.Name = chapter.Name;
                existingChapter.DateUpdated = chapter.DateUpdated;
                newChapters.Add(existingChapter);
            }
        }

        dbEntity.Chapters.Clear();
        dbEntity.Chapters = newChapters;

        //Generate the guid for primary key if it's new (Not in the database).
        if (DbContext.Entry(dbEntity).State == EntityState.Detached)
        {
            // A loaded novel is tracked, so only a new one is Detached here. Add starts tracking
            // the new graph, while authors, tags and chapters that are already tracked keep their
            // state.
            dbEntity.Guid = Guid.NewGuid();
            DbContext.Add(dbEntity);
        }

        await DbContext.SaveChangesAsync();
        return dbEntity;
    }

    protected override IQueryable<Novel> GetAllIncludedQueryable() =>
        DbContext.Novels
            .Include(i => i.Author)
            .Include(i => i.Chapters)
            .Include(i => i.Tags);

    /// <summary>
    /// Returns null when no novel matches, despite the non-null annotation.
    /// </summary>
    public async Task<Novel> GetNovel(Guid guid) =>
        (await GetIncluded(i => i.Guid == guid))!;
    
    public async Task<Novel> GetNovel(string url) =>
        (await GetIncluded(i => i.Url == url))!;
    
    
    /// <summary>
    /// string.Contains here is ordinal and case-sensitive, unlike the tag lookup below.
    /// </summary>
    public async Task<IEnumerable<Novel>> LookupNovelsByName(string name) =>
        await GetWhereIncluded(n => n.Title.Contains(name));

    /// <summary>
    /// Matches any tag whose value contains the text, ignoring case, e.g. "act" finds "Action".
    /// </summary>
    public async Task<IEnumerable<Novel>> LookupNovelsByTag(string tag) =>
        await GetWhereIncluded(n => n.Tags.Any(nt => nt.TagValue.Contains(tag, StringComparison.OrdinalIgnoreCase)));
}

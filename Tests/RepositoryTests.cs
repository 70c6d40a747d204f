/*
 * Tests the repositories against an in-memory database, opening a new context for each phase so
 * reads come from the database rather than from tracked entities. They cover how
 * NovelRepository.Upsert inserts and then updates a novel, how GetNovel and both lookups match,
 * and how the author and tag repositories include novels, update and delete.
 */
using DBConnection.Models;
using DBConnection.Repositories;
using Xunit;

namespace Tests;

public class RepositoryTests
{
    [Fact]
    public async Task NovelUpsert_SharesAuthorAndTags_StampsTimes_AndUpdatesAStoredNovel()
    {
        using var connection = Db.Open();
        Novel moon;
        await using (var db = Db.Context(connection))
        {
            (moon, var sun) = await Db.StoreTwo(db);
            // Both novels carry the same author Url and share the tag Action, so one author and
            // two tags are expected, not three tags.
            Assert.Single(db.Authors);
            Assert.Equal(["Action", "Drama"], db.Tags.Select(t => t.TagValue).OrderBy(t => t));
            Assert.NotEqual(Guid.Empty, moon.Guid);
            Assert.NotEqual(moon.Guid, sun.Guid);
            Assert.NotEqual(default, moon.DateCreated);
            // On insert both timestamps are expected to hold the same value.
            Assert.Equal(moon.DateCreated, moon.DateModified);
            // The content set here is absent from the later upsert, so the final check shows
            // whether it survives.
            db.Chapters.Find("https://novels.test/moon/1")!.Content = "Once upon a time";
            await db.SaveChangesAsync();
        }

        await using (var db = Db.Context(connection))
        {
            // The same Url comes with a new title, date and tag list and with chapters 1 and 3, so
            // chapter 2 is expected to go, 3 to be added and 1 to be renamed.
            await Db.Novels(db).Upsert(Db.Novel("moon", "Moon Gate (Remastered)", new DateTime(2026, 3, 1), ["Romance"],
                (1, "Beginning"), (3, "Return")));
        }

        await using (var db = Db.Context(connection))
        {
            var stored = await Db.Novels(db).GetNovel(moon.Url);
            Assert.Equal(("Moon Gate (Remastered)", new DateTime(2026, 3, 1)), (stored.Title, stored.LastUpdated));
            // Guid and DateCreated must survive, although Db.Novel sets neither.
            Assert.Equal((moon.Guid, moon.DateCreated), (stored.Guid, stored.DateCreated));
            Assert.Equal("Romance", Assert.Single(stored.Tags).TagValue);
            var chapters = stored.Chapters.OrderBy(c => c.ChapterNumber).ToList();
            Assert.Equal([1, 3], chapters.Select(c => c.ChapterNumber));
            Assert.Equal(("Beginning", "Once upon a time"), (chapters[0].Name, chapters[0].Content));
        }
    }

    [Fact]
    public async Task GetNovel_ByUrlAndGuid_AndLookups()
    {
        using var connection = Db.Open();
        await using var db = Db.Context(connection);
        var (moon, sun) = await Db.StoreTwo(db);
        var novels = Db.Novels(db);

        Assert.Equal("Moon Gate", (await novels.GetNovel(moon.Url)).Title);
        Assert.Equal("Sun Road", (await novels.GetNovel(sun.Guid)).Title);
        Assert.Null(await novels.GetNovel("https://novels.test/none"));
        Assert.Equal("Moon Gate", Assert.Single(await novels.LookupNovelsByName("Moon")).Title);
        // Title lookup is case sensitive, while tag lookup matches part of a tag in any case:
        // "act" finds Action on both novels.
        Assert.Empty(await novels.LookupNovelsByName("moon"));
        Assert.Equal(2, (await novels.LookupNovelsByTag("act")).Count());
        Assert.Equal("Moon Gate", Assert.Single(await novels.LookupNovelsByTag("DRAMA")).Title);
    }

    [Fact]
    public async Task AuthorAndTagRepositories_IncludeNovels_UpdateKeepingDateCreated_AndDelete()
    {
        using var connection = Db.Open();
        await using var db = Db.Context(connection);
        await Db.StoreTwo(db);
        var authors = new AuthorRepository(db);
        var tags = new TagRepository(db);

        var author = Assert.Single(await authors.GetAllIncluded());
        Assert.Equal(2, author.Novels.Count);
        Assert.Equal(2, (await tags.GetIncluded(t => t.TagValue == "Action")).Novels.Count);
        var created = author.DateCreated;

        // A new Author object with a stored Url updates that row, which is read back through a
        // fresh context.
        await authors.Upsert(new Author { Url = author.Url, Name = "Ana Marsh" });
        await tags.Upsert(new Tag { TagValue = "Drama" });
        await using (var fresh = Db.Context(connection))
        {
            var stored = fresh.Authors.Single();
            Assert.Equal(("Ana Marsh", created), (stored.Name, stored.DateCreated));
            Assert.True(stored.DateModified > created);
            Assert.Equal(created, author.DateCreated);
        }

        authors.Delete(author);
        tags.Delete(await tags.GetIncluded(t => t.TagValue == "Drama"));
        // Both deletions are saved together here before the checks.
        await db.SaveChangesAsync();
        Assert.Empty(await authors.GetAllIncluded());
        Assert.Equal("Action", Assert.Single(await tags.GetAllIncluded()).TagValue);
    }
}

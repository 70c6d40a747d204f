/*
 * Gives each test its own in-memory SQLite database and builds novels to store in it. Open creates
 * the schema once, and every Context call wraps that same open connection, so several contexts in
 * one test see the same data.
 */
using DBConnection;
using DBConnection.Models;
using DBConnection.Repositories;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Tests;

/// <summary>
/// In-memory SQLite databases that live while their connection is open, and the novels stored in them.
/// </summary>
internal static class Db
{
    public static SqliteConnection Open()
    {
        // The in-memory database exists only while this connection stays open, so it is returned
        // open and disposing it discards the data.
        var connection = new SqliteConnection("DataSource=:memory:");
        connection.Open();
        // Disposing this context leaves the connection open because it was passed in already
        // opened.
        using var db = Context(connection);
        db.Database.EnsureCreated();
        return connection;
    }

    public static AppDbContext Context(SqliteConnection connection) =>
        new(new DbContextOptionsBuilder().UseSqlite(connection).Options);

    public static NovelRepository Novels(AppDbContext db) =>
        new(db, new AuthorRepository(db), new TagRepository(db));

    /// <summary>
    /// Every novel gets the same author Url, so stored novels share one author; each chapter Url
    /// ends in slug and number, so slug moon with chapter 2 ends in moon/2.
    /// </summary>
    public static Novel Novel(string slug, string title, DateTime lastUpdated, string[] tags, params (int Number, string Name)[] chapters) => new()
    {
        Url = $"https://novels.test/{slug}",
        Title = title,
        Author = new Author { Url = "https://novels.test/authors/ana", Name = "Ana" },
        Tags = tags.Select(t => new Tag { TagValue = t }).ToList(),
        Chapters = chapters.Select(c => new Chapter
            { ChapterNumber = c.Number, Name = c.Name, Url = $"https://novels.test/{slug}/{c.Number}" }).ToList(),
        LastUpdated = lastUpdated,
        DatePosted = new DateTime(2025, 1, 1),
    };

    /// <summary>
    /// Moon Gate (Action, Drama; two chapters) and Sun Road (Action; one chapter), both by Ana.
    /// </summary>
    public static async Task<(Novel Moon, Novel Sun)> StoreTwo(AppDbContext db)
    {
        var novels = Novels(db);
        var moon = await novels.Upsert(Novel("moon", "Moon Gate", new DateTime(2026, 1, 1), ["Action", "Drama"], (1, "Start"), (2, "Gate")));
        var sun = await novels.Upsert(Novel("sun", "Sun Road", new DateTime(2026, 2, 1), ["Action"], (1, "Dawn")));
        return (moon, sun);
    }
}

/*
 * Fetches novels from the API and endpoint given on the command line, then upserts each one
 * through NovelRepository into a freshly recreated SQLite file. It links the first seeded user to
 * the first novel and prints the stored novels, a title lookup, a tag lookup and the titles that
 * user watches. It returns 1 on a failed request and 0 otherwise.
 */
using DBConnection;
using DBConnection.Models;
using DBConnection.Repositories;
using Microsoft.EntityFrameworkCore;
using Shared.AccessLayers;
using Shared.Models;

// Usage: Example <api base address> <endpoint> <title text> <tag text>
var response = await new NovelApi(args[0]).GetNovels(args[1]);
// On a failed status the program stops before opening the database, so example.db is left as it
// was.
if (!response.HttpResponseMessage.IsSuccessStatusCode)
{
    Console.WriteLine($"Request failed: {(int)response.HttpResponseMessage.StatusCode} {response.HttpResponseMessage.StatusCode}");
    return 1;
}

await using var db = new AppDbContext(new DbContextOptionsBuilder().UseSqlite("Data Source=example.db").Options);
// Deleting before creating gives a new schema with its seed data on every run, so rows from an
// earlier run cannot clash with the upserts.
db.Database.EnsureDeleted();
db.Database.EnsureCreated();
var novels = new NovelRepository(db, new AuthorRepository(db), new TagRepository(db));
foreach (var novel in response.ResponseObject)
{
    await novels.Upsert(novel);
}

// First throws if no user was seeded, and ResponseObject[0] below needs at least one returned
// novel.
var user = db.Users.First();
db.UserNovels.Add(new UserNovel { UserId = user.Id, NovelUrl = response.ResponseObject[0].Url });
await db.SaveChangesAsync();

foreach (var novel in await novels.GetAllIncluded())
{
    Console.WriteLine($"{novel.Title} by {novel.Author.Name} [{string.Join(", ", novel.Tags.Select(t => t.TagValue))}] " +
                      $"{novel.Chapters.Count} chapter(s), {novel.Guid}");
}
Console.WriteLine($"Title contains '{args[2]}': {string.Join(", ", (await novels.LookupNovelsByName(args[2])).Select(n => n.Title))}");
Console.WriteLine($"Tag contains '{args[3]}': {string.Join(", ", (await novels.LookupNovelsByTag(args[3])).Select(n => n.Title))}");
// The query runs only when string.Join enumerates it, and Novel is reached inside that query
// rather than loaded first.
var watched = db.UserNovels.Where(w => w.UserId == user.Id).Select(w => w.Novel.Title);
Console.WriteLine($"{user.Email} watches: {string.Join(", ", watched)}");
return 0;

/// <summary>
/// Client of a JSON API that lists novels.
/// </summary>
internal class NovelApi(string apiBaseUrl) : ApiAccessLayer(apiBaseUrl)
{
    public Task<HttpResponseWrapper<List<Novel>>> GetNovels(string endpoint) =>
        SendRequest<List<Novel>>(endpoint, HttpMethod.Get);
}

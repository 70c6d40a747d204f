/*
 * Saves a watch link from the seeded user to a novel, reads it back through a second context, and
 * expects a second link for the same user and novel to fail on save.
 */
using DBConnection.Models;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Tests;

public class AppDbContextTests
{
    [Fact]
    public async Task SeededUserWatchesANovel_OnceOnly()
    {
        using var connection = Db.Open();
        await using (var db = Db.Context(connection))
        {
            var (moon, _) = await Db.StoreTwo(db);
            var user = Assert.Single(db.Users);
            Assert.Equal("reader@example.com", user.Email);
            db.UserNovels.Add(new UserNovel { UserId = user.Id, NovelUrl = moon.Url, LastChapterRead = 2 });
            await db.SaveChangesAsync();
        }

        await using (var db = Db.Context(connection))
        {
            var watched = Assert.Single(db.Users.AsNoTracking().Include(u => u.WatchedNovels).ThenInclude(w => w.Novel).Single().WatchedNovels);
            Assert.Equal(("Moon Gate", 2), (watched.Novel.Title, watched.LastChapterRead));
            // The first link was read with AsNoTracking, so this entity causes no tracking clash
            // and the failure comes from the database.
            db.UserNovels.Add(new UserNovel { UserId = watched.UserId, NovelUrl = watched.NovelUrl });
            await Assert.ThrowsAsync<DbUpdateException>(() => db.SaveChangesAsync());
        }
    }
}

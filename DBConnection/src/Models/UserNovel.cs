/*
 * Joins a user to a watched novel with the last chapter read. It does not derive from BaseEntity,
 * so it gets no audit times.
 */
using Newtonsoft.Json;

namespace DBConnection.Models;

public class UserNovel
{
    [JsonIgnore]
    public int UserId { get; set; }
    public string  NovelUrl { get; set; }
    public Novel Novel { get; set; }
    public User User { get; set; }
    public int LastChapterRead { get; set; }
}

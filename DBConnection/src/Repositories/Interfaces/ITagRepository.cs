using DBConnection.Models;

namespace DBConnection.Repositories.Interfaces;

/// <summary>
/// Repository of tags.
/// </summary>
public interface ITagRepository : IRepository<Tag>
{
}

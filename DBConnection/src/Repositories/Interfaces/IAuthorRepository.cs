using DBConnection.Models;

namespace DBConnection.Repositories.Interfaces;

/// <summary>
/// Repository of authors.
/// </summary>
public interface IAuthorRepository : IRepository<Author>
{
}

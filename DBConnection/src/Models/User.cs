using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DBConnection.Models;

/// <summary>
/// User keyed by an int Id and linked to novels through UserNovel.
/// </summary>
public class User : BaseEntity
{
    [Key]
    public int Id { get; set; }
    public string Email { get; set; }
    
    //User chosen list of novels to look for an update.
    public List<UserNovel> WatchedNovels { get; set; }
}

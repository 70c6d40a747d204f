/*
 * Stores an author keyed by profile Url, with JsonIgnore on Novels so a serialised novel does not
 * loop back through its author.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace DBConnection.Models;

public class Author : BaseEntity
{
    [Key]
    public string Url { get; set; }
    public string Name { get; set; }
    [JsonIgnore]
    public List<Novel> Novels { get; set; }
}

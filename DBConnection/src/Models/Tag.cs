/*
 * Stores a tag keyed by its text, paired many-to-many with Novel.Tags. JsonIgnore keeps its novels
 * out of serialised output.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace DBConnection.Models;

public class Tag : BaseEntity
{
    [Key]
    public string TagValue { get; set; }
    
    [JsonIgnore]
    public List<Novel> Novels { get; set; }
}

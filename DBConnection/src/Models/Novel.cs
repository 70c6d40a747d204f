/*
 * Stores a novel keyed by Url, with an author, tags and chapters. Tags pair with Tag.Novels as a
 * many-to-many link. The Guid is assigned by NovelRepository.Upsert when the novel is first added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DBConnection.Models;

public class Novel : BaseEntity
{
    [Key]
    public string Url { get; set; }
    
    //Provide a "Global Unique Identifier"
    public Guid Guid {get; set;}
    
    public string Title { get; set; }
    public Author Author { get; set; }
    public List<Tag> Tags { get; set; }

    public List<Chapter> Chapters { get; set; }

    public DateTime LastUpdated { get; set; }
    public DateTime DatePosted { get; set; }
}

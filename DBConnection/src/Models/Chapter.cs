/*
 * Stores one chapter keyed by its Url, which NovelRepository.Upsert uses to match incoming
 * chapters with stored ones. It links to its novel only through Novel.Chapters, so by convention
 * Entity Framework keeps the foreign key in a shadow property.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DBConnection.Models;

public class Chapter : BaseEntity
{
    public int ChapterNumber {get; set;}
    public string Name { get; set; }
    public string Content { get; set; }
    public string RawContent { get; set; }
    [Key]
    public string Url { get; set; }
    public DateTime? DatePosted { get; set; }
    public DateTime? DateUpdated { get; set; }
    public DateTime? LastContentFetch { get; set; }
}

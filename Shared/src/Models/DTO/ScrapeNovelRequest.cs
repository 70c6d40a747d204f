/*
 * Request body carrying the address of a novel to scrape.
 */
namespace Shared.Models.DTO;

public class ScrapeNovelRequest
{
    public string NovelUrl { get; set; }
}

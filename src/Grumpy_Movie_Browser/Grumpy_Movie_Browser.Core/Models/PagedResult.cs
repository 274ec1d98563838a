/*
 * One page of mapped results with TMDB's page number and page count.
 */
namespace Grumpy_Movie_Browser.Models;

public sealed class PagedResult
{
    public int Page { get; init; }

    public int TotalPages { get; init; }

    public List<MediaItem> Items { get; init; } = new();
}

/*
 * Carries what PlayerPage needs to open a title: the address to load, a heading, and the next
 * episode's address.
 */
using Grumpy_Movie_Browser.Models;

namespace Grumpy_Movie_Browser;

public sealed class PlayerNavArgs
{
    public string Url { get; init; } = "";

    public string Title { get; init; } = "";

    public string ItemKey { get; init; } = "";

    public MediaType MediaType { get; init; }

    public int TmdbId { get; init; }

    /// <summary>The next episode's address, when there is one.</summary>
    public string? NextUrl { get; init; }
}

/*
 * Groups a list of media items under an id and a title.
 */
namespace Grumpy_Movie_Browser.Models;

public sealed class HomeRail
{
    public string Id { get; init; } = "";

    public string Title { get; init; } = "";

    public List<MediaItem> Items { get; init; } = new();
}

/*
 * Lists the three media kinds; DbKey lowercases a kind's name for storage and FromDbKey parses it
 * back ignoring case.
 */
namespace Grumpy_Movie_Browser.Models;

public enum MediaType
{
    Movie,
    Tv,
    Anime,
}

public static class MediaTypeExtensions
{
    public static string DbKey(this MediaType type) => type.ToString().ToLowerInvariant();

    public static MediaType FromDbKey(string key) => Enum.Parse<MediaType>(key, ignoreCase: true);
}

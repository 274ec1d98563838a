/*
 * Names the TV title a detail page opens and whether it is anime.
 */
namespace Grumpy_Movie_Browser;

public sealed class TvDetailNavArgs
{
    public int Id { get; init; }

    public bool IsAnime { get; init; }
}

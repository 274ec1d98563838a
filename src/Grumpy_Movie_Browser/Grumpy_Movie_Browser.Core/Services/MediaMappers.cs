/*
 * Turns TMDB list items and movie or TV details into MediaItems through one shared Map; they
 * differ only in where genre names come from.
 */
using Grumpy_Movie_Browser.Models;

namespace Grumpy_Movie_Browser.Services;

public static class MediaMappers
{
    private const string ImageBase = "https://image.tmdb.org/t/p/";

    /// <summary>
    /// List items carry only ids, looked up in the type's table; unknown ids give null and OfType
    /// drops them.
    /// </summary>
    public static MediaItem ToMediaItem(this TmdbListItemDto item, MediaType type) =>
        Map(item, type, item.GenreIds.Select(id => GenresData.For(type).GetValueOrDefault(id)).OfType<string>());

    public static MediaItem ToMediaItem(this MovieDetailDto detail) =>
        Map(detail, MediaType.Movie, detail.Genres.Select(g => g.Name));

    public static MediaItem ToMediaItem(this TvDetailDto detail, MediaType type) =>
        Map(detail, type, detail.Genres.Select(g => g.Name));

    private static MediaItem Map(TmdbListItemDto dto, MediaType type, IEnumerable<string> genres)
    {
        // The first date set wins; "2019-05-03" gives Year "2019", while a missing or shorter date
        // leaves it empty.
        var date = dto.ReleaseDate ?? dto.FirstAirDate ?? "";
        return new MediaItem
        {
            Id = dto.Id,
            MediaType = type,
            Title = dto.Title ?? dto.Name ?? "",
            Overview = dto.Overview,
            PosterUrl = string.IsNullOrEmpty(dto.PosterPath) ? null : ImageBase + "w342" + dto.PosterPath,
            BackdropUrl = string.IsNullOrEmpty(dto.BackdropPath) ? null : ImageBase + "w780" + dto.BackdropPath,
            Year = date.Length >= 4 ? date[..4] : "",
            Rating = dto.VoteAverage,
            Genres = genres.ToList(),
        };
    }
}

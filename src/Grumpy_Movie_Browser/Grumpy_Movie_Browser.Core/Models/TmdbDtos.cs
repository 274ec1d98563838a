/*
 * Shapes of TMDB's JSON answers. Lists, searches and details share TmdbListItemDto, which
 * MediaMappers turns into a MediaItem; TV details add season numbers whose episodes come from
 * SeasonDetailDto.
 */
namespace Grumpy_Movie_Browser.Models;

// TMDB v3 answers, read with snake_case names (TmdbClient's JSON options).

public class TmdbListItemDto
{
    public int Id { get; set; }

    /// <summary>
    /// The mapper uses Title and falls back to Name.
    /// </summary>
    public string? Title { get; set; }

    public string? Name { get; set; }

    /// <summary>
    /// SearchMultiAsync keeps items whose value is "movie" or "tv" and drops the rest.
    /// </summary>
    public string? MediaType { get; set; }

    public string? Overview { get; set; }

    public string? PosterPath { get; set; }

    public string? BackdropPath { get; set; }

    public string? ReleaseDate { get; set; }

    public string? FirstAirDate { get; set; }

    public double VoteAverage { get; set; }

    /// <summary>
    /// List answers give genre ids, named through GenresData; details give full Genres instead.
    /// </summary>
    public List<int> GenreIds { get; set; } = new();

    public string? OriginalLanguage { get; set; }
}

public sealed class TmdbPagedDto
{
    public int Page { get; set; }

    public List<TmdbListItemDto> Results { get; set; } = new();

    public int TotalPages { get; set; }
}

public sealed class TmdbGenreDto
{
    public int Id { get; set; }

    public string Name { get; set; } = "";
}

public sealed class MovieDetailDto : TmdbListItemDto
{
    public List<TmdbGenreDto> Genres { get; set; } = new();

    public TmdbPagedDto? Recommendations { get; set; }
}

public sealed class TvDetailDto : TmdbListItemDto
{
    public List<TmdbGenreDto> Genres { get; set; } = new();

    /// <summary>
    /// Null unless TvDetailAsync was asked to append recommendations.
    /// </summary>
    public TmdbPagedDto? Recommendations { get; set; }

    public List<SeasonSummaryDto> Seasons { get; set; } = new();
}

public sealed class SeasonSummaryDto
{
    public int SeasonNumber { get; set; }
}

public sealed class SeasonDetailDto
{
    public List<EpisodeDto> Episodes { get; set; } = new();
}

public sealed class EpisodeDto
{
    public int EpisodeNumber { get; set; }

    public string Name { get; set; } = "";
}

/// <summary>
/// Read only to get the status_message for the exception of a failed call.
/// </summary>
internal sealed class TmdbErrorDto
{
    public string? StatusMessage { get; set; }
}

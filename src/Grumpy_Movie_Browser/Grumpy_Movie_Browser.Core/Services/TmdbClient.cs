/*
 * Wraps TMDB v3 reads: each public method builds a path and query, GetAsync adds the key, sends it
 * and deserializes the body, and ToPage maps list answers to MediaItems. Anime has no TMDB type of
 * its own, so it is fetched as TV and narrowed to animation in Japanese.
 */
using System.Text.Json;
using Grumpy_Movie_Browser.Models;

namespace Grumpy_Movie_Browser.Services;

/// <summary>TMDB v3 over an HttpClient whose BaseAddress ends in /3/.</summary>
public sealed class TmdbClient
{
    /// <summary>
    /// Matches snake_case JSON names to the PascalCase DTO properties, for answers and error bodies
    /// alike.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };

    private readonly HttpClient _http;
    private readonly string _apiKey;

    public TmdbClient(HttpClient http, string apiKey)
    {
        _http = http;
        _apiKey = apiKey;
    }

    /// <summary>Anime is trending TV kept to Japanese animation.</summary>
    public async Task<PagedResult> TrendingAsync(MediaType type, string window, int page, CancellationToken ct = default)
    {
        var dto = await GetAsync<TmdbPagedDto>($"trending/{Path(type)}/{window}?page={page}", ct).ConfigureAwait(false);
        // For Anime, items that are not Japanese animation map to null and ToPage drops them, so a
        // page can hold fewer items while Page and TotalPages stay TMDB's.
        return ToPage(dto, x => type != MediaType.Anime || (x.GenreIds.Contains(GenresData.Animation) && x.OriginalLanguage == "ja") ? type : null);
    }

    /// <summary>
    /// A null sort is Popular. Top rated needs 200 votes and a newest-first sort stops at today,
    /// so one-vote and unreleased titles stay out.
    /// </summary>
    public async Task<PagedResult> DiscoverAsync(MediaType type, int page, SortOption? sort, int? genreId, bool includeAdult, CancellationToken ct = default)
    {
        var sortBy = (sort ?? SortOption.Popular).Value;
        var query = $"discover/{Path(type)}?page={page}&sort_by={sortBy}&include_adult={Flag(includeAdult)}";
        // Movie and Tv send the genre as given; Anime always sends Animation, comma-joined with a
        // chosen genre, which TMDB reads as requiring both: genreId 35 gives "16,35".
        var genres = type != MediaType.Anime ? genreId?.ToString()
            : genreId == null ? $"{GenresData.Animation}" : $"{GenresData.Animation},{genreId}";
        if (genres != null)
        {
            query += "&with_genres=" + genres;
        }
        if (type == MediaType.Anime)
        {
            query += "&with_original_language=ja";
        }
        if (sortBy.StartsWith("vote_average", StringComparison.Ordinal))
        {
            query += "&vote_count.gte=200";
        }
        else if (sortBy.EndsWith("_date.desc", StringComparison.Ordinal))
        {
            // Strips ".desc" to name the date field: "first_air_date.desc" gives
            // "&first_air_date.lte=" followed by today's UTC date as yyyy-MM-dd.
            query += $"&{sortBy[..^".desc".Length]}.lte={DateTime.UtcNow:yyyy-MM-dd}";
        }
        // Discover results take the asked type, so Anime items stay Anime.
        return ToPage(await GetAsync<TmdbPagedDto>(query, ct).ConfigureAwait(false), _ => type);
    }

    /// <summary>Movies and TV by their media_type; people are dropped.</summary>
    public async Task<PagedResult> SearchMultiAsync(string query, int page, bool includeAdult, CancellationToken ct = default)
    {
        var dto = await GetAsync<TmdbPagedDto>(SearchQuery("multi", query, page, includeAdult), ct).ConfigureAwait(false);
        return ToPage(dto, x => x.MediaType switch { "movie" => MediaType.Movie, "tv" => MediaType.Tv, _ => null });
    }

    public async Task<PagedResult> SearchScopedAsync(MediaType type, string query, int page, bool includeAdult, CancellationToken ct = default)
    {
        // Anime searches the TV index, and these results are not narrowed to Japanese animation.
        var dto = await GetAsync<TmdbPagedDto>(SearchQuery(Path(type), query, page, includeAdult), ct).ConfigureAwait(false);
        return ToPage(dto, _ => type);
    }

    public Task<MovieDetailDto> MovieDetailAsync(int id, CancellationToken ct = default) =>
        GetAsync<MovieDetailDto>($"movie/{id}?append_to_response=recommendations", ct);

    /// <summary>
    /// append adds recommendations in the same request; without it Recommendations stays null.
    /// </summary>
    public Task<TvDetailDto> TvDetailAsync(int id, bool append, CancellationToken ct = default) =>
        GetAsync<TvDetailDto>(append ? $"tv/{id}?append_to_response=recommendations" : $"tv/{id}", ct);

    public Task<SeasonDetailDto> SeasonDetailAsync(int tvId, int season, CancellationToken ct = default) =>
        GetAsync<SeasonDetailDto>($"tv/{tvId}/season/{season}", ct);

    private static string Path(MediaType type) => type == MediaType.Movie ? "movie" : "tv";

    private static string Flag(bool value) => value ? "true" : "false";

    private static string SearchQuery(string scope, string query, int page, bool includeAdult) =>
        $"search/{scope}?query={Uri.EscapeDataString(query)}&page={page}&include_adult={Flag(includeAdult)}";

    /// <summary>
    /// typeOf decides both whether an item is kept and which type it gets; a null drops it.
    /// </summary>
    private static PagedResult ToPage(TmdbPagedDto dto, Func<TmdbListItemDto, MediaType?> typeOf) => new()
    {
        Page = dto.Page,
        TotalPages = dto.TotalPages,
        Items = dto.Results.Select(x => typeOf(x) is MediaType t ? x.ToMediaItem(t) : null).OfType<MediaItem>().ToList(),
    };

    /// <summary>Sends api_key with the call; a failed call throws with TMDB's status_message.</summary>
    private async Task<T> GetAsync<T>(string pathAndQuery, CancellationToken ct)
    {
        // Joins with & when the path already has a query, else with ?, so "movie/7" becomes
        // "movie/7?api_key=" followed by the escaped key.
        var url = pathAndQuery + (pathAndQuery.Contains('?') ? "&" : "?") + "api_key=" + Uri.EscapeDataString(_apiKey);
        using var response = await _http.GetAsync(url, ct).ConfigureAwait(false);
        // The body is read before the status check so a failure can report TMDB's message.
        var body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            string? message = null;
            try
            {
                // A body that is not JSON leaves message null, and the status code and reason are
                // reported instead.
                message = JsonSerializer.Deserialize<TmdbErrorDto>(body, Json)?.StatusMessage;
            }
            catch (JsonException)
            {
            }
            throw new HttpRequestException(message ?? $"TMDB answered {(int)response.StatusCode} {response.ReasonPhrase}.", null, response.StatusCode);
        }
        return JsonSerializer.Deserialize<T>(body, Json)!;
    }
}

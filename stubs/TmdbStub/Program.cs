// Stand-in for the TMDB v3 API (api.themoviedb.org/3), which this machine cannot reach: it answers
// the paths that TmdbClient calls from the titles in data.json, computing each answer from the query.
// Not TMDB: a handful of titles, pages of 4 results, any api_key accepted, a missing one refused.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

const int PageSize = 4;
var json = new JsonSerializerOptions(JsonSerializerDefaults.Web)
{
    PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
};
var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), json)!;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = json.PropertyNamingPolicy;
    o.SerializerOptions.DefaultIgnoreCondition = json.DefaultIgnoreCondition;
});
var app = builder.Build();

var api = app.MapGroup("/3").AddEndpointFilter(async (context, next) =>
    string.IsNullOrEmpty(context.HttpContext.Request.Query["api_key"])
        ? Error(401, 7, "Invalid API key: You must be granted a valid key.")
        : await next(context));

// The window segment is never read, so day and week give the same list, unlike TMDB, whose daily
// and weekly trending lists differ.
api.MapGet("/trending/{type}/{window}", (string type, int? page) =>
    Page(data.Titles.Where(t => !t.Adult && t.MediaType == type)
        .OrderByDescending(t => t.Popularity), page));

api.MapGet("/discover/{type}", (string type, int? page, HttpRequest request) =>
{
    var q = request.Query;
    var genres = q["with_genres"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
    var language = q["with_original_language"].ToString();
    var minVotes = int.TryParse(q["vote_count.gte"], out var v) ? v : 0;
    var titles = data.Titles.Where(t => t.MediaType == type
        && (!t.Adult || q["include_adult"] == "true")
        && genres.All(t.GenreIds.Contains)
        && (language == "" || t.OriginalLanguage == language)
        && t.VoteCount >= minVotes
        && (q["primary_release_date.lte"].ToString() is not { Length: > 0 } lte || string.CompareOrdinal(t.ReleaseDate, lte) <= 0)
        && (q["first_air_date.lte"].ToString() is not { Length: > 0 } airLte || string.CompareOrdinal(t.FirstAirDate, airLte) <= 0));
    // Only the field before the first dot picks the key and the order is always descending, so an
    // .asc sort still comes back highest first, unlike TMDB, which sorts ascending then.
    Func<Entry, object?> key = q["sort_by"].ToString().Split('.')[0] switch
    {
        "vote_average" => t => t.VoteAverage,
        "primary_release_date" => t => t.ReleaseDate,
        "first_air_date" => t => t.FirstAirDate,
        _ => t => t.Popularity,
    };
    return Page(titles.OrderByDescending(key), page);
});

// Multi search here returns only movies and TV, unlike TMDB, whose multi search also returns
// people.
api.MapGet("/search/{scope}", (string scope, string? query, int? page, bool? include_adult) =>
    Page(data.Titles.Where(t => (scope == "multi" || t.MediaType == scope)
        && (!t.Adult || include_adult == true)
        && (t.Title ?? t.Name ?? "").Contains(query ?? "", StringComparison.OrdinalIgnoreCase)), page));

api.MapGet("/movie/{id:int}", (int id, string? append_to_response) => Detail("movie", id, append_to_response));
api.MapGet("/tv/{id:int}", (int id, string? append_to_response) => Detail("tv", id, append_to_response));

api.MapGet("/tv/{id:int}/season/{number:int}", (int id, int number) =>
    Find("tv", id)?.Seasons?.FirstOrDefault(s => s.SeasonNumber == number) is { } season
        ? Results.Json(new { season.SeasonNumber, season.Episodes })
        : NotFound());

app.Run();

Entry? Find(string type, int id) => data.Titles.FirstOrDefault(t => t.MediaType == type && t.Id == id);

IResult Detail(string type, int id, string? append)
{
    if (Find(type, id) is not { } title)
    {
        return NotFound();
    }
    var detail = JsonSerializer.SerializeToNode(title with { Seasons = null }, json)!.AsObject();
    detail["genres"] = JsonSerializer.SerializeToNode(data.Genres.Where(g => title.GenreIds.Contains(g.Id)), json);
    if (type == "tv")
    {
        detail["seasons"] = JsonSerializer.SerializeToNode(title.Seasons?.Select(s => new { s.SeasonNumber, EpisodeCount = s.Episodes.Length }), json);
    }
    if ((append ?? "").Split(',').Contains("recommendations"))
    {
        detail["recommendations"] = JsonSerializer.SerializeToNode(Listing(data.Titles.Where(t => t.MediaType == type && t.Id != id && !t.Adult
            && t.GenreIds.Intersect(title.GenreIds).Any()).OrderByDescending(t => t.Popularity), 1), json);
    }
    return Results.Json(detail);
}

object Listing(IEnumerable<Entry> titles, int? page)
{
    var all = titles.ToList();
    var number = Math.Max(page ?? 1, 1);
    return new
    {
        Page = number,
        Results = all.Skip((number - 1) * PageSize).Take(PageSize).Select(t => t with { Seasons = null }),
        TotalPages = Math.Max(1, (all.Count + PageSize - 1) / PageSize),
        TotalResults = all.Count,
    };
}

IResult Page(IEnumerable<Entry> titles, int? page) => Results.Json(Listing(titles, page));

IResult NotFound() => Error(404, 34, "The resource you requested could not be found.");

static IResult Error(int status, int code, string message) =>
    Results.Json(new { Success = false, StatusCode = code, StatusMessage = message }, statusCode: status);

record Data(List<Entry> Titles, List<Genre> Genres);

record Genre(int Id, string Name);

record Episode(int EpisodeNumber, string Name);

record Season(int SeasonNumber, Episode[] Episodes);

record Entry(int Id, string MediaType, string? Title, string? Name, string? Overview, string? PosterPath, string? BackdropPath,
    string? ReleaseDate, string? FirstAirDate, double VoteAverage, int VoteCount, double Popularity, int[] GenreIds,
    string? OriginalLanguage, bool Adult, Season[]? Seasons);

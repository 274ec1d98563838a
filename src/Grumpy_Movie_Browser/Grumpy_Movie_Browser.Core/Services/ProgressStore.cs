using Grumpy_Movie_Browser.Models;

namespace Grumpy_Movie_Browser.Services;

/// <summary>"Continue watching", kept in progress.json in the folder it is given.</summary>
public sealed class ProgressStore
{
    private readonly string _path;

    public ProgressStore(string folder)
    {
        _path = Path.Combine(folder, "progress.json");
    }

    public event EventHandler? Changed;

    /// <summary>Latest UpdatedAt first.</summary>
    public async Task<IReadOnlyList<ProgressEntryModel>> GetAllAsync(CancellationToken ct = default) =>
        (await JsonFile.ReadListAsync<ProgressEntryModel>(_path, ct).ConfigureAwait(false)).OrderByDescending(e => e.UpdatedAt).ToList();

    /// <summary>Replaces the entry of the same ItemKey.</summary>
    public async Task UpsertAsync(ProgressEntryModel entry, CancellationToken ct = default)
    {
        var all = await JsonFile.ReadListAsync<ProgressEntryModel>(_path, ct).ConfigureAwait(false);
        all.RemoveAll(e => e.ItemKey == entry.ItemKey);
        all.Add(entry);
        await JsonFile.WriteAsync(_path, all, ct).ConfigureAwait(false);
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The item with the PlayerUrl that plays it on: a movie from its position, a show at its last episode.</summary>
    public static MediaItem ToMediaItem(ProgressEntryModel entry)
    {
        var type = MediaTypeExtensions.FromDbKey(entry.MediaType);
        int? resume = entry.PositionSeconds > 0 ? entry.PositionSeconds : null;
        return new MediaItem
        {
            Id = entry.Id,
            MediaType = type,
            Title = entry.Title,
            PosterUrl = entry.PosterUrl,
            BackdropUrl = entry.BackdropUrl,
            PlayerUrl = type == MediaType.Movie
                ? PlayerUrls.Movie(entry.Id, resume)
                : PlayerUrls.Episode(entry.Id, entry.LastSeason ?? 1, entry.LastEpisode ?? 1, resume),
        };
    }
}

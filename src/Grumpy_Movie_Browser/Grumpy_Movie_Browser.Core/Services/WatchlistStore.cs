/*
 * Keeps the watchlist as a JSON list in one file. Each call reads the whole file again, since
 * nothing is held in memory but its path; AddAsync and RemoveAsync write the whole list back and
 * only then raise Changed. ToMediaItem rebuilds a MediaItem from a saved entry.
 */
using Grumpy_Movie_Browser.Models;

namespace Grumpy_Movie_Browser.Services;

/// <summary>"Your list", kept in watchlist.json in the folder it is given.</summary>
public sealed class WatchlistStore
{
    private readonly string _path;

    public WatchlistStore(string folder)
    {
        _path = Path.Combine(folder, "watchlist.json");
    }

    /// <summary>
    /// Raised only after a write that changed the list; a duplicate add or a remove of an absent
    /// key raises nothing.
    /// </summary>
    public event EventHandler? Changed;

    /// <summary>Newest first.</summary>
    public async Task<IReadOnlyList<WatchlistEntryModel>> GetAllAsync(CancellationToken ct = default) =>
        (await JsonFile.ReadListAsync<WatchlistEntryModel>(_path, ct).ConfigureAwait(false)).OrderByDescending(e => e.AddedAt).ToList();

    /// <summary>
    /// Matches the exact ItemKey, such as "movie:42"; a missing file gives false.
    /// </summary>
    public async Task<bool> ContainsAsync(string itemKey, CancellationToken ct = default) =>
        (await JsonFile.ReadListAsync<WatchlistEntryModel>(_path, ct).ConfigureAwait(false)).Any(e => e.ItemKey == itemKey);

    /// <summary>Adds the item once: a key already in the list is left as it is.</summary>
    public async Task AddAsync(MediaItem item, CancellationToken ct = default)
    {
        var all = await JsonFile.ReadListAsync<WatchlistEntryModel>(_path, ct).ConfigureAwait(false);
        if (all.Any(e => e.ItemKey == item.ItemKey))
        {
            return;
        }
        all.Add(new WatchlistEntryModel
        {
            ItemKey = item.ItemKey,
            MediaType = item.MediaType.DbKey(),
            Id = item.Id,
            Title = item.Title,
            PosterUrl = item.PosterUrl,
            BackdropUrl = item.BackdropUrl,
            AddedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
        });
        await JsonFile.WriteAsync(_path, all, ct).ConfigureAwait(false);
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public async Task RemoveAsync(string itemKey, CancellationToken ct = default)
    {
        var all = await JsonFile.ReadListAsync<WatchlistEntryModel>(_path, ct).ConfigureAwait(false);
        // RemoveAll returns the count removed; zero means the key was absent, so the file is left
        // untouched.
        if (all.RemoveAll(e => e.ItemKey == itemKey) == 0)
        {
            return;
        }
        await JsonFile.WriteAsync(_path, all, ct).ConfigureAwait(false);
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Overview, year, rating, genres and PlayerUrl are not saved, so they come back with their
    /// defaults.
    /// </summary>
    public static MediaItem ToMediaItem(WatchlistEntryModel entry) => new()
    {
        Id = entry.Id,
        MediaType = MediaTypeExtensions.FromDbKey(entry.MediaType),
        Title = entry.Title,
        PosterUrl = entry.PosterUrl,
        BackdropUrl = entry.BackdropUrl,
    };
}

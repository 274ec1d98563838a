using System.Text.Json;

namespace Grumpy_Movie_Browser.Services;

/// <summary>A list the stores keep as one JSON file; a missing file is an empty list.</summary>
internal static class JsonFile
{
    public static async Task<List<T>> ReadListAsync<T>(string path, CancellationToken ct) =>
        File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(await File.ReadAllTextAsync(path, ct).ConfigureAwait(false)) ?? new() : new();

    public static Task WriteAsync<T>(string path, T value, CancellationToken ct) =>
        File.WriteAllTextAsync(path, JsonSerializer.Serialize(value), ct);
}

using System.Text.Json;

namespace Grumpy_Movie_Browser.Services;

/// <summary>The app's settings, kept in settings.json in the folder it is given.</summary>
public sealed class SettingsStore
{
    private readonly string _path;
    private bool _includeAdult;

    public SettingsStore(string folder)
    {
        _path = Path.Combine(folder, "settings.json");
        if (File.Exists(_path))
        {
            _includeAdult = JsonDocument.Parse(File.ReadAllText(_path)).RootElement.GetProperty(nameof(IncludeAdult)).GetBoolean();
        }
    }

    /// <summary>Saved as soon as it is set.</summary>
    public bool IncludeAdult
    {
        get => _includeAdult;
        set
        {
            _includeAdult = value;
            File.WriteAllText(_path, JsonSerializer.Serialize(new { IncludeAdult = value }));
        }
    }
}

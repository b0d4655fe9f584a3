namespace MinGjenvinningMaui.Application.Common.Services;

public interface IPreferencesWrapper
{
    /// <summary>
    /// Returns the specified key or default value. KeyNotFoundException if no value and no default.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    /// <param name="key">The key to load on.</param>
    /// <param name="defaultValue">The default value when it is not found.</param>
    /// <returns>Was found or the default value.</returns>
    /// <exception cref="ArgumentException">Cannot store the generic type.</exception>
    /// <exception cref="KeyNotFoundException">The key was not found and no default value is provided.</exception>
    T Get<T>(string key, T? defaultValue = null) where T : class;

    /// <summary>
    /// Like Get, but returns the default, possibly null, instead of throwing when the key is
    /// missing.
    /// </summary>
    T? GetOrDefault<T>(string key, T? defaultValue = null) where T : class;

    /// <summary>
    /// Sets the value to the preferences.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    /// <param name="key">The key to save it with.</param>
    /// <param name="value">The value to save.</param>
    /// <exception cref="ArgumentException">Cannot store the generic type.</exception>
    void Set<T>(string key, T? value) where T : class;

    /// <summary>
    /// Removes the value from the preferences.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    /// <param name="key">The key to remove.</param>
    /// <exception cref="ArgumentException">Cannot store the generic type.</exception>
    void Remove<T>(string key) where T : class;

    /// <summary>
    /// Returns false only when the key is neither cached nor stored; a stored JSON null still
    /// returns true with a null value.
    /// </summary>
    bool TryGet<T>(string key, out T? value) where T : class;
}

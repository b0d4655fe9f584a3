/*
 * Stores class-typed values as JSON strings in MAUI Preferences and keeps a per-instance
 * ConcurrentDictionary of values already read or written, so repeated reads of a key skip the
 * store and the JSON parsing. Reads check the cache first, then the preferences store, and cache
 * what the store returns. Defaults are returned but not cached. Set and Remove write the store and
 * the cache together, so the two agree for keys changed through this instance.
 */
using System.Collections.Concurrent;
using System.Text.Json.Serialization;
using MinGjenvinningMaui.Application.Common.Services;

namespace MinGjenvinningMaui.Infrastructure.Common.Services;

public class PreferencesWrapper : IPreferencesWrapper
{
    /// <summary>
    /// Maps a key to the object last written or read for it; a null entry stands for a stored JSON
    /// null.
    /// </summary>
    private readonly ConcurrentDictionary<string, object?> _cache = new();
    
    public T? GetOrDefault<T>(string key, T? defaultValue = null) where T : class
    {
        if (_cache.TryGetValue(key, out var cachedValue))
        {
            if (cachedValue is T typedCachedValue)
            {
                return typedCachedValue;
            }
            
            // A non-null entry that is not a T is parsed as JSON text, and the cache is left
            // unchanged.
            return cachedValue is null ? null : System.Text.Json.JsonSerializer.Deserialize<T>(((string?)cachedValue)!);
        }

        // Check preferences store
        var serializedValue = Preferences.Get(key, null);

        // An absent key gives null from the store, while a key saved from null holds the text
        // "null", which parses to null and is cached as null.
        if (serializedValue is not null)
        {
            // Add on cache
            var deserializedValue = System.Text.Json.JsonSerializer.Deserialize<T>(serializedValue);
            _cache[key] = deserializedValue;
            
            return deserializedValue;
        }
        
        // Do not cache default values..
        return defaultValue;
    }

    public T Get<T>(string key, T? defaultValue = null) where T : class
    {
        if (_cache.TryGetValue(key, out var cachedValue))
        {
            if (cachedValue is T typedCachedValue)
            {
                return typedCachedValue;
            }

            // Unlike in GetOrDefault, the parsed result replaces the cache entry, so the next read
            // for this T takes the fast path.
            if (cachedValue is not null)
            {
                var deserialized = System.Text.Json.JsonSerializer.Deserialize<T>(((string?)cachedValue)!);
                _cache[key] = deserialized;
                return deserialized!;
            }
            
            // Reached only when the key is cached as null, for example after Set with null; it reads
            // back as null, as the same stored JSON null does from the preferences store.
            return null!;
        }

        // Check preferences store
        var serializedValue = Preferences.Get(key, null);

        if (serializedValue is not null)
        {
            // Add on cache
            var deserializedValue = System.Text.Json.JsonSerializer.Deserialize<T>(serializedValue);
            _cache[key] = deserializedValue;
            
            return deserializedValue;
        }

        // A null default means none was given, so an absent key throws; a non-null default is
        // returned as is.
        if (defaultValue is null)
        {
            throw new KeyNotFoundException($"Key '{key}' not found in preferences.");
        }
        
        // Do not cache default values..
        return defaultValue;
    }

    public void Set<T>(string key, T? value) where T : class
    {
        // Under the class constraint only string can match this check, so strings are rejected.
        if (IsPrimitiveType(typeof(T)))
        {
            throw new ArgumentException("Cannot store primitive types.");
        }
        
        // Null serializes to "null", so the key stays in the store and later reads return null
        // instead of the default or a KeyNotFoundException.
        var serializedValue = System.Text.Json.JsonSerializer.Serialize(value);
        Preferences.Set(key, serializedValue);
        // Later reads return this same instance from the cache.
        _cache[key] = value;
    }

    private bool IsPrimitiveType(Type type)
    {
        return type.IsPrimitive || type == typeof(string);
    }

    public void Remove<T>(string key) where T : class
    {
        Preferences.Remove(key);
        // The type argument plays no part; removal goes by key alone.
        _cache.TryRemove(key, out _);
    }

    public bool TryGet<T>(string key, out T? value) where T : class
    {
        if (_cache.TryGetValue(key, out var cachedValue))
        {
            if (cachedValue is T typedCachedValue)
            {
                value = typedCachedValue;
                return true;
            }

            // Any cached key counts as found, even when its value is null.
            value = cachedValue is null ? null : System.Text.Json.JsonSerializer.Deserialize<T>((string?)cachedValue!);
            return true;
        }

        var serializedValue = Preferences.Get(key, null);

        if (serializedValue is not null)
        {
            var deserializedValue = System.Text.Json.JsonSerializer.Deserialize<T>(serializedValue);
            _cache[key] = deserializedValue;

            value = deserializedValue;
            return true;
        }

        // Only a key absent from both the cache and the store reports false.
        value = null;
        return false;
    }
}

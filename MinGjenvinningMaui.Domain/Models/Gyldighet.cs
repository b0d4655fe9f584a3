namespace MinGjenvinningMaui.Domain.Models;

/// <summary>
/// A card's validity; the web service sends it by name.
/// </summary>
public enum Gyldighet
{
    Ugyldig = 0,
    Pending = 1,
    Gyldig = 2,
    GyldigAvfalliKvote = 3
}

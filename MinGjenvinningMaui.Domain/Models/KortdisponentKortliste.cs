namespace MinGjenvinningMaui.Domain.Models;

/// <summary>
/// The web service's answer to Opprett: the card holder and all of the holder's cards.
/// </summary>
public class KortdisponentKortliste
{
    public Kortdisponent Kortdisponent { get; set; } = new();
    public IList<Kort>? Kortliste { get; set; }
}

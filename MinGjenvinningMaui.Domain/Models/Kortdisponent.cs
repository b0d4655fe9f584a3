namespace MinGjenvinningMaui.Domain.Models;

/// <summary>
/// The card holder; stored as the only row of its table.
/// </summary>
public class Kortdisponent
{
    public string? Fornavn { get; set; }
    public string? Mellomnavn { get; set; }
    public string? Etternavn { get; set; }
    public string? Gateadresse { get; set; }
    public int Postnummer { get; set; }
    public string? Kommune { get; set; }
}

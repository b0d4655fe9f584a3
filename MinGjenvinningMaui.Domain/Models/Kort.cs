/*
 * A card as the phone stores it and the web service sends it: its number, its company's details,
 * its validity and its quotas. Gyldighet takes the values Gyldig, Ugyldig or Pending in the tests.
 */
namespace MinGjenvinningMaui.Domain.Models;

public class Kort
{
    public string Kortnummer { get; set; } = string.Empty;
    public string? Kortprofilnavn { get; set; }
    public IList<string>? Avfallstype { get; set; }
    public int SelskapsId { get; set; }
    public string? Selskapsnavn { get; set; }
    public string? Selskapslogo { get; set; }
    public string? Selskapsmelding { get; set; }
    public string? SelskapsGdpr { get; set; }
    public string? InstallasjonsId { get; set; }
    public string? Verifiseringsdato { get; set; }
    public Gyldighet Gyldighet { get; set; }
    public IList<Kvote>? Kvoter { get; set; }
    /// <summary>
    /// The card list test sets this 25 hours back and expects opening the list to renew it.
    /// </summary>
    public DateTime? ForrigeValidering { get; set; }
}

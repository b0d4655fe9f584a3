/*
 * One visit under a quota: waste group and type, time, amount, and whether it was discounted.
 */
namespace MinGjenvinningMaui.Domain.Models;

public class Levering
{
    public string? Avfallsgruppe { get; set; }
    public string? Avfallstype { get; set; }
    public DateTime Tidspunkt { get; set; }
    public int Mengde { get; set; }
    public bool Rabattert { get; set; }
}

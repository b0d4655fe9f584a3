namespace MinGjenvinningMaui.Models;

/// <summary>
/// One visit to the recycling station as a history row shows it.
/// </summary>
public class WasteDeliveredEntry
{
    public DateTime VisitDate { get; set; }
    public int Amount { get; set; }
    public string WasteGroup { get; set; } = string.Empty;
    public string WasteType { get; set; } = string.Empty;
    public bool Discounted { get; set; }
}

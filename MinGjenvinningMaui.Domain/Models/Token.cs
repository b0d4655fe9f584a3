namespace MinGjenvinningMaui.Domain.Models;

/// <summary>
/// The web service's access token; stored as the only row of its table.
/// </summary>
public class Token
{
    public string AccessToken { get; set; } = string.Empty;
}

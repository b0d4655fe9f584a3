/*
 * One quota: visits made, visits left, the quota's size, and the visits themselves.
 */
namespace MinGjenvinningMaui.Domain.Models;

public class Kvote
{
    public int AntallLeveringer { get; set; }
    public int ResterendeLeveringer { get; set; }
    public int LeveringerIKvote { get; set; }
    public IList<Levering>? Leveringer { get; set; }
}

/*
 * SQLite row type that holds the entire card list as one JSON string.
 */
namespace MinGjenvinningMaui.Infrastructure.Repositories.DBRepository
{
    internal class DbKortRepository
    {
        public string JsonKortliste { get; set; }
    }
}

/*
 * Stores the signed-in state on the phone: the token, the card holder and the card list. Each is
 * saved, read and deleted as a whole, and single cards are read and updated by their number.
 */
using MinGjenvinningMaui.Domain.Models;

namespace MinGjenvinningMaui.Domain.Interfaces;

public interface IDatabaseService
{
    Task<Token> GetTokenAsync();
    Task SaveTokenAsync(Token token);
    Task DeleteAllTokensAsync();
    Task<Kortdisponent> GetKortdisponentAsync();
    Task<int> SaveKortdisponentAsync(Kortdisponent kortdisponent);
    Task DeleteAllKortdisponentAsync();
    Task<IList<Kort>> GetKortlisteAsync();
    Task SaveKortlisteAsync(IList<Kort> kortliste);
    /// <summary>
    /// The tests expect null both for a number that is not in the list and before any list is
    /// saved.
    /// </summary>
    Task<Kort> GetKortAsync(string kortnummer);
    Task UpdateKortAsync(Kort kort);
    Task DeleteKortReposytoryAsync();
}

/*
 * Runs the ID-porten sign-in and returns a string, which may be null.
 */
namespace MinGjenvinningMaui.Domain.Interfaces;

public interface IIdPortenService
{
    Task<string?> LogInAsync();
}

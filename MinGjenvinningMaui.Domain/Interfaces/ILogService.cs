/*
 * Records an exception, as CardHistoryViewModel does in place of rethrowing.
 */
namespace MinGjenvinningMaui.Domain.Interfaces;

public interface ILogService
{
    void Error(Exception ex);
}

/*
 * Shows the user a short message, as the sign-in and service errors do in the tests.
 */
namespace MinGjenvinningMaui.Domain.Interfaces;

public interface IToastService
{
    Task ShowToast(string message);
}

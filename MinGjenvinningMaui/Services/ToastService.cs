using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using MinGjenvinningMaui.Domain.Interfaces;
using System;

namespace MinGjenvinningMaui.Services
{
    internal class ToastService : IToastService
    {
        public async Task ShowToast(string message)
        {
            try
            {
                // The token source is never cancelled, so the toast runs its full short duration.
                var cancellationTokenSource = new CancellationTokenSource();
                var toastDuration = ToastDuration.Short;
                double fontSize = 14;
                await Toast.Make(message, toastDuration, fontSize).Show(cancellationTokenSource.Token);

            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack trace, so callers still see any toast
                // failure.
                throw;
            }

        }
    }
}

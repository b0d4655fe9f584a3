/*
 * Displays a message as a short toolkit toast with font size 14.
 */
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
            // The local token source is never cancelled, so nothing here stops the toast early.
            var cancellationTokenSource = new CancellationTokenSource();
            double fontSize = 14;
            await Toast.Make(message, ToastDuration.Short, fontSize).Show(cancellationTokenSource.Token);
        }
    }
}

/*
 * Supplies an ILogService implementation that receives exceptions through its Error method.
 */
using MinGjenvinningMaui.Domain.Interfaces;

namespace MinGjenvinningMaui.Infrastructure.Services
{
    public class CrashlyticsService : ILogService
	{
        public void Error(Exception ex)
        {
        }
	}
}

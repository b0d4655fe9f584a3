/*
 * Lets the app set the screen brightness to a given value and restore the default.
 */
namespace MinGjenvinningMaui.Domain.Interfaces;

public interface IBrightnessService
{
    void SetBrightness(float brightness);
    void SetDefaultBrightness();
}

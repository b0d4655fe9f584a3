namespace MinGjenvinningMaui.Domain;

/// <summary>
/// Creates the implementation of T that the feature toggles choose at the time of the call.
/// </summary>
public interface IBranchFactory<T>
{
    Task<T> Create();
}

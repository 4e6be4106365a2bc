/// <summary>
/// Told when the application is suspended and resumed.
/// </summary>
public interface IApplicationSuspendHandler
{
    void OnSuspend();
    void OnResume();
}

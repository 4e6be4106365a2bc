namespace Shared.Scripts.Services
{
    /// <summary>
    /// Where ExceptionService sends breadcrumbs (scene changes) and caught exceptions.
    /// </summary>
    public interface IExceptionLogger
    {
        void AddBreadcrumb(string breadCrumb);
        void LogException(string name, string reason, string stackTrace);
    }
}

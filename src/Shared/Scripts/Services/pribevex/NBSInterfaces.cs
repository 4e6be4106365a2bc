using System.Collections;
using BestHTTP;

namespace Shared.Scripts.Services.pribevex
{
    public delegate void dOnLoginHandler();

    /// <summary>
    /// How a request's address is built: Path = the service's discovered URL plus APIPath, Url = the full Url as given.
    /// </summary>
    public enum URLType
    {
        Path,
        Url
    }

    /// <summary>
    /// The backend session: discovery, login and signed requests. Being an IAsyncService, services that
    /// inject it wait until discovery and login are done.
    /// </summary>
    public interface INBSService : IAsyncService
    {
        INBSOAuth OAuth { get; }
        string PlayerId { get; }
        void AddLoginHandler(dOnLoginHandler handler);
        bool ServiceAvailable(string service);
        IEnumerator JsonRequestRoutine(JsonResponse jsonRequest);
        IEnumerator RequestRoutine<T>(T genRequest) where T : IBaseResponse, IBaseRequest;
        void RunRequest<T>(T genRequest) where T : IBaseResponse, IBaseRequest;
    }

    /// <summary>
    /// The backend access token.
    /// </summary>
    public interface INBSOAuth
    {
        void Invalidate();
    }

    /// <summary>
    /// What the backend needs to send a request and to hand back its response.
    /// </summary>
    public interface IBaseRequest
    {
        URLType UrlType { get; }
        string Url { get; }
        string APIService { get; }
        string APIPath { get; }
        bool AllowRetry { get; }
        HTTPMethods Method { get; }
        void ApplyParameters(HTTPRequest request);
        IEnumerator PostRequestRoutine(HTTPResponse resp, INBSService nbs);
    }

    /// <summary>
    /// The parsed response of a request, typed by the request.
    /// </summary>
    public interface IBaseResponse
    {
        object BaseResponse { get; set; }
    }
}

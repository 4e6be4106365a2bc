/*
 * Holds the result of a backend request: BaseResponseT keeps a typed object, while JsonResponse is
 * the base for requests whose reply stays a raw JObject.
 */
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json.Linq;

namespace Shared.Scripts.Services.pribevex
{
    public class BaseResponseT<R> : IBaseResponse where R:new ()
    {
        /// <summary>
        /// Created with new R(), so Response is non-null until something assigns null through
        /// BaseResponse.
        /// </summary>
        protected R response = new R();

        public R Response { get { return response; } }

        public object BaseResponse
        {
            get { return response; }
            // Casts the incoming object to R; a value of any other type throws
            // InvalidCastException.
            set { response = (R)value; }
        }

        public bool HasValidResponse { get { return BaseResponse != null; } }
    }

    public abstract class JsonResponse : IBaseRequest
    {
        public JObject Response;
        public bool HasValidResponse { get { return Response != null; } }

        public abstract URLType UrlType { get; }
        public abstract string Url { get; }

        public abstract string APIService { get; }
        public abstract string APIPath { get; }

        public abstract bool AllowRetry { get; }
        public abstract HTTPMethods Method { get; }

        public abstract void ApplyParameters(HTTPRequest request);
        public abstract IEnumerator PostRequestRoutine(HTTPResponse resp, INBSService nbs);
    }
}

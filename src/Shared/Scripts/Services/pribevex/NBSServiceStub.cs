/*
 * Implements INBSService without any network access. ServiceAvailable always returns false,
 * PlayerId is fixed, the URL builders return null, and the routines finish at once without
 * touching the request. With this class in use, SyncBucket reports NotAvailable and config sync
 * stops before sending anything.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using Shared.Scripts.Services.pribevex.Core;
using Shared.Scripts.Services.pribevex.Requests;
using UnityEngine;

namespace Shared.Scripts.Services.pribevex
{
    public class NBSServiceStub : INBSService
    {
        public NBSServiceStub() { }
        public INBSOAuth OAuth => null;
        public void AddLoginHandler(dOnLoginHandler handler) { }

        public void RemoveLoginHandler(dOnLoginHandler oldHandler) { }

        public string PlayerId => "0000";

        public Uri APIPath(string service, string path) { return null; }
        public Uri RootAPIPath(string path) { return null; }
        public bool ServiceAvailable(string service) { return false; }

        public IEnumerator JsonRequestRoutine(JsonResponse jsonRequest)
        {
            yield return null;
        }

        public void RunJsonRequest(JsonResponse jsonRequest)
        {
            
        }
        public IEnumerator RequestRoutine<T>(T genRequest) where T : IBaseResponse, IBaseRequest
        {
            yield return null;
        }

        public void RunRequest<T>(T genRequest) where T : IBaseResponse, IBaseRequest
        {
            
        }

        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        public WaitSignal Ready { get; private set; }

        public IEnumerator LoadService()
        {
            yield break;
        }
    }

}

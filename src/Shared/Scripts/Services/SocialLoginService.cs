/*
 * Looks up social login providers by type among the injected ISocialLoginService instances, after
 * logging each provider's name on load.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Shared.Scripts;
using Sirenix.Utilities;
using Zenject;

namespace Shared.Scripts.Services
{
    public class SocialLoginService : AsyncService
    {
        [Inject] private List<ISocialLoginService> _socialLogins;
        
        protected override IEnumerator LoadRoutine()
        {
            foreach(var login in _socialLogins) {
                Debug.Log("Social login available: " + login.ServiceName);
            }
            
            yield return null;
        }

        public bool ServiceAvailable<SocialServiceT>() where SocialServiceT : ISocialLoginService
        {
            // True when any provider's runtime type implements or derives from SocialServiceT.
            return _socialLogins.Any(e => e.GetType().ImplementsOrInherits(typeof(SocialServiceT)));
        }

        public SocialServiceT GetService<SocialServiceT>() where SocialServiceT : ISocialLoginService
        {
            // Returns the first provider whose runtime type implements or derives from
            // SocialServiceT, or null when none matches and SocialServiceT is a reference type.
            var service = _socialLogins.FirstOrDefault(e => e.GetType().ImplementsOrInherits(typeof(SocialServiceT)));
            return (SocialServiceT)service;
        }
    }
}

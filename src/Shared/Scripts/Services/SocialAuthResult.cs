/*
 * Outcome of a social sign-in, holding a Success or Fail status that is set at construction.
 */
namespace Shared.Scripts.Services
{
    public class SocialAuthResult
    {
        public enum eStatus
        {
            Success,
            Fail
        }
        
        public SocialAuthResult(eStatus status)
        {
            Status = status;
        }

        public eStatus Status { get; private set; }
    }
}

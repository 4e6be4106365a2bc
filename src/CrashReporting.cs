/*
 * Implements Zenject's IInitializable with an Initialize that performs no work.
 */
using Zenject;

	public class CrashReporting : IInitializable
	{
		public void Initialize()
		{
		}
	}

/*
 * Base for carousel panels that can be filled with one data type T.
 */
using Shared.Scripts.UI;

namespace Shared.Scenes.HelpService
{
	public abstract class FAQPanel<T> : CarouselPanel, ISetData<T>
	{
		#region ISetData implementation

		public abstract void SetData(T data);

		#endregion
	}
}

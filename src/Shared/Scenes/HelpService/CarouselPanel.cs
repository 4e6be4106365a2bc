/*
 * Places a panel horizontally at its slot index times the panel width, either snapping there or
 * tweening with DOTween. It also shows or hides the panel's GameObject.
 */
using UnityEngine;
using DG.Tweening;

namespace Shared.Scenes.HelpService
{
	public class CarouselPanel : MonoBehaviour
	{
		float _width;

		public void Init(float width)
		{
			_width = width;
		}

		public void SetPositionIdx(int idx, float tweenTime)
		{
			// With a width of 800, index 1 puts the panel at x = 800 and index -1 puts it at x =
			// -800.
			var position = new Vector3(idx * _width, 0f, 0f);

			if(tweenTime != 0f)
			{
				GetComponent<RectTransform>().DOLocalMoveX(position.x, tweenTime).SetEase(Ease.OutCubic);
			}
			else
			{
				GetComponent<RectTransform>().localPosition = position;
			}
		}

		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}
	}
}

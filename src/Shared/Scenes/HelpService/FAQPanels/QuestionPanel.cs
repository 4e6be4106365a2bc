/*
 * Shows one FAQ answer: its title, its text and an optional image, plus a "was this helpful"
 * prompt. Each SetData puts the prompt back to visible and the thank-you to hidden. Either thumbs
 * button cross-fades the two over 0.4 s, and the prompt's GameObject is deactivated once its fade
 * ends.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

namespace Shared.Scenes.HelpService.FAQPanels
{
	public class QuestionPanel : FAQPanel<FAQData>
	{
		[SerializeField] private SpriteCollection _faqSprites;
		[SerializeField] private TMP_Text _title;
		[SerializeField] private TMP_Text _content;
		[SerializeField] private Image _contentImage;
		[SerializeField] private CanvasGroup _wasThisHelpful;
		[SerializeField] private CanvasGroup _thankYou;

		public void Init()
		{
			_wasThisHelpful.gameObject.SetActive(true);
			_thankYou.gameObject.SetActive(false);
		}

		public override void SetData(FAQData data)
		{
			_title.text = data.title;
			_content.text = data.content;

			// A null or empty image name hides the image object. Otherwise the sprite is looked up
			// by that name in the sprite collection.
			var hasImage = !string.IsNullOrEmpty(data.image);
			_contentImage.gameObject.SetActive(hasImage);

			if(hasImage)
			{
				_contentImage.sprite = _faqSprites.GetSprite(data.image);
			}

			ResetThankYou();
		}

		public void ResetThankYou()
		{			
			// Reset initial state
			_wasThisHelpful.DOKill();
			_thankYou.DOKill();
			_wasThisHelpful.gameObject.SetActive(true);
			_wasThisHelpful.alpha = 1;

			_thankYou.gameObject.SetActive(false);
			_thankYou.alpha = 0;
		}

		public void ShowThankYou()
		{
			// Hide was this helpful and show thank you
			_wasThisHelpful.DOFade(0, 0.4f)
				.OnComplete(delegate
					{
						_wasThisHelpful.gameObject.SetActive(false);
					}
				);

			_thankYou.alpha = 0;
			_thankYou.gameObject.SetActive(true);
			_thankYou.DOFade(1, 0.4f);
		}

		#region UI

		public void OnThumbsUp()
		{
			ShowThankYou();
		}

		public void OnThumbsDown()
		{
			ShowThankYou();
		}

		#endregion
	}
}

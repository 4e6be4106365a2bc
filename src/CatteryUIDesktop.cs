using DG.Tweening;
using UnityEngine;

public class CatteryUIDesktop : CatteryUI
{
	public override void RunIntro()
	{
		// Drops both panels 200 below, then tweens them up to fixed anchored heights after 0.6 s.
		_movablePanel.anchoredPosition -= new Vector2(0, 200);
		_bottomPanel.anchoredPosition -= new Vector2(0, 200);

		_movablePanel.DOAnchorPosY(KHiddenY, 0.4f).SetEase(Ease.OutSine).SetDelay(0.6f);
		_bottomPanel.DOAnchorPosY(41, 0.4f).SetEase(Ease.OutSine).SetDelay(0.6f);
		SetCatteryVisible(true);
	}

	protected override void Start()
	{
		Vector3 target = _movablePanel.position;
		target.Set(_movablePanel.position.x, 750, _movablePanel.position.z);
		_catteryToggleHighlightImage = _catteryToggleHighlight.GetComponent<UnityEngine.UI.Image>();

		// Start the grid blocker disabled 
		_gridBlockerPanel.alpha = 0;
		_gridBlockerPanel.blocksRaycasts = false;
		
		for (int i = 0; i < _collectParticles.Length; ++i)
		{
			_collectParticles [i] = Instantiate<ParticleSystem> (_collectParticle);
			_collectParticles [i].gameObject.SetActive (false);
		}

		// Check if the screen aspect is narrower than the reference one. If it is,
		// we need to make the cattery taller to fit the extra height
		Vector2 refRes = GetComponentInChildren<UnityEngine.UI.CanvasScaler>().referenceResolution;
		float refAspectY = refRes.y / refRes.x;
		float aspectY = (float)Screen.height / Screen.width;
		// Returns when the screen is as wide as the reference or wider. Only taller screens
		// stretch the cattery.
		if (aspectY <= refAspectY)
			return;
		// Calculate the different in aspect ratio, adjust the cattery height by that extra
		// (plus a bit of buffer because our content doesn't extend edge to edge). Adjust
		// because the canvas is scaling from the canvas scaler, we need to compensate.
		float canvasScale = GetComponentInChildren<Canvas>().scaleFactor;
		// Converts the screen height to canvas units and leaves 195 for the other UI. For example,
		// a height of 1200 at scale 1.5 gives 800 - 195 = 605.
		float fullHeight = (Screen.height / canvasScale - 195);

		var catteryBackTransform = _catteryBackground.transform as RectTransform;
		catteryBackTransform.sizeDelta = new Vector2(catteryBackTransform.sizeDelta.x, fullHeight);

		var catteryBorderLeftTransform = _catteryBorderLeft.transform as RectTransform;
		// The borders are 20 taller than the background they frame.
		catteryBorderLeftTransform.sizeDelta = new Vector2(catteryBorderLeftTransform.sizeDelta.x, fullHeight + 20);

		var catteryBorderRightTransform = _catteryBorderRight.transform as RectTransform;
		catteryBorderRightTransform.sizeDelta = new Vector2(catteryBorderRightTransform.sizeDelta.x, fullHeight + 20);

		var catteryListContainerTransform = _catteryListContainer.transform as RectTransform;
		catteryListContainerTransform.sizeDelta = new Vector2(catteryListContainerTransform.sizeDelta.x, fullHeight);
	}
		
	protected override void UpdatePanelPosition(bool i_catteryShown)
	{
		var y = i_catteryShown ? KShownY : KHiddenY;
		var anchor = i_catteryShown ? 1 : 0;

		// Kills running tweens so that quick toggles do not fight over the position.
		_movablePanel.DOKill();
		_movablePanel.DOAnchorMin(new Vector2(_movablePanel.anchorMin.x, anchor), 0.5f);
		_movablePanel.DOAnchorMax(new Vector2(_movablePanel.anchorMax.x, anchor), 0.5f);

		_movablePanel.DOAnchorPosY(y, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
		{
			if (!i_catteryShown)
				_catteryListContainer.SetShown(CatteryVisible);	
		});
	}
}

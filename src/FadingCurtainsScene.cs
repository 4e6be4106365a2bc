/*
 * Fades a CanvasGroup in and out as a curtain. Start makes it transparent, CloseRoutine raises
 * alpha from 0 to 1 and OpenRoutine lowers it from 1 to 0. Each frame the alpha changes by twice
 * the smoothed frame time, so a fade takes about half a second. The layout and loading steps do
 * nothing.
 */
using UnityEngine;
using System.Collections;
using Sirenix.OdinInspector;

public class FadingCurtainsScene : CurtainsScene<FadingCurtainParams>
{
	public static readonly string SceneName = "FadingCurtains";

	[SerializeField, Required]
	private CanvasGroup Canvas;

	#region CurtainsScene implementation

	protected override FadingCurtainParams _defaultParams
	{
		get
		{
			return new FadingCurtainParams();
		}
	}

	public override void DoLayout()
	{
		//no layout	
	}

	protected void Start()
	{
		Canvas.alpha = 0;
	}

	protected override IEnumerator OpenRoutine(FadingCurtainParams curtainParams = null)
	{
		Canvas.alpha = 1;

		while (Canvas.alpha > 0)
		{
			// At 60 fps smoothDeltaTime is about 0.0167, so alpha drops about 0.033 per frame and
			// reaches 0 after roughly 30 frames.
			Canvas.alpha -= Time.smoothDeltaTime * 2;
			yield return null;			
		}
	}

	protected override IEnumerator CloseRoutine(FadingCurtainParams curtainParams = null)
	{
		Canvas.alpha = 0;

		while (Canvas.alpha < 1)
		{
			Canvas.alpha += Time.smoothDeltaTime * 2;
			yield return null;
		}		
	}

	protected override IEnumerator OnStartLoading(FadingCurtainParams curtainParams)
	{
		yield return null;
	}

	#endregion
}

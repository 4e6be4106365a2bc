using Shared.Scripts.UI;
using UnityEngine;
using Zenject;
using TMPro;
using System.Collections;
using Sirenix.OdinInspector;
using Shared.Scripts;

/// <summary>
/// Controls the operation of a single in game banner that appears at the top of the screen
/// A banner is queued from Orders/Events and displayed by the Audit UI
/// </summary>
[ExecuteInEditMode]
public class UIBanner : MonoBehaviour, ICustomLayoutElement
{
    [Inject] private LocalisationService _localisation;

    [SerializeField]
    [Required]
    private TextMeshProUGUI _bannerText;

    [SerializeField]
    public AnimationCurve textCurve = new AnimationCurve( new Keyframe( 0, 0, 0, 4 ), new Keyframe( 0.5f, 1 ), new Keyframe( 1, 0, -4, 0 ) );
    public float curveScale = 18;

    private bool _textUpdated = false;

    private void OnEnable()
    {
        UpdateText();
    }

    public void DoLayout()
    {
        UpdateText();
    }

    public void SetText( string text )
    {
        _bannerText.font = _localisation.m_currentLanguage.m_font;
        _bannerText.SetText( text );

        UpdateText();
    }

    private void OnTransformParentChanged()
    {
        // Sets the flag now, so LateUpdate bends the text this frame and again after the two-frame
        // wait.
        UpdateText( true );
    }

    public void UpdateText( bool sameFrame = false)
    {
        // Coroutines cannot be started on an inactive object, so the enumerator is only advanced
        // to its first yield here.
        if(!isActiveAndEnabled )
        {
            DoUpdateText().MoveNext();
            return;
        }

        StartCoroutine( DoUpdateText(sameFrame) );
    }

    IEnumerator DoUpdateText( bool sameFrame = false )
    {
        // Used when real time layout can't be used, e.g. just before exiting play mode
        if( sameFrame )
            _textUpdated = true;

        // Wait a frame to make sure everything's rendered and updated
        yield return new WaitForFrames( 2 );
        _textUpdated = true;
    }

    private void LateUpdate()
    {
        if( _textUpdated )
        {
            // Runs in LateUpdate so the bend is applied once per request; the flag is cleared
            // right after.
            UIUtils.CurveText( _bannerText, textCurve, curveScale );
            _textUpdated = false;
        }
    }
}

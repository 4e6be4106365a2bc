/*
 * Provides static helpers for screen-space UI: canvas and safe-area size conversions, and a
 * resolution change that re-runs custom layout. It also has DOTween shake, pulse, spin and punch
 * animations and a routine that bends TextMeshPro text along an AnimationCurve. Heights use the
 * safe-area height while widths use the full screen width.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;
using Zenject;
using Shared.Scripts;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class UIUtils
{
    public UIUtils()
    {
    }
    
    /// <summary>
    /// Converts a pointer event to the corresponding world space position
    /// </summary>
    public static Vector3 GetWorldPosFromEvent( RectTransform transform, PointerEventData eventData )
    {
        // Projects the event's screen position onto the rectangle's plane using the event's enter
        // camera.
        RectTransformUtility.ScreenPointToWorldPointInRectangle( transform, eventData.position, eventData.enterEventCamera, out var worldPos );
        return worldPos;
    }

    // Are we scaling height?
    public static bool IsCurrentAspectRatioTaller( Canvas canvas, CanvasScaler canvasScaler )
    {
        float canvasRatio = canvas.scaleFactor;

        Vector2 referenceResolution = canvasScaler.referenceResolution;
        // Aspect is height over width. A 1080x1920 reference gives 1.78, and a 1080-wide screen
        // with a 2340 safe-area height gives 2.17, so that screen counts as taller.
        float referenceRatio = referenceResolution.y / referenceResolution.x;

        float currentRatio = Screen.safeArea.height / Screen.width;

        return currentRatio > referenceRatio;
    }

    public static Vector2 GetScreenRelativeRatio( Canvas canvas, CanvasScaler canvasScaler )
    {
        Vector2 currentRatio = Vector2.zero;

        float canvasRatio = canvas.scaleFactor;

        Vector2 referenceResolution = canvasScaler.referenceResolution;

        // Screen size over reference size, divided by the canvas scale factor: a 1080 width over a
        // 1080 reference with scale factor 2 gives 0.5.
        currentRatio.x = Screen.width / referenceResolution.x;
        currentRatio.y = Screen.safeArea.height / referenceResolution.y;

        currentRatio /= canvasRatio;

        return currentRatio;
    }

    public static float GetScaledScreenHeight( Canvas canvas )
    {
        return Screen.safeArea.height / canvas.scaleFactor;
    }

    public static float GetScaledScreenWidth( Canvas canvas )
    {
        return Screen.width / canvas.scaleFactor;
    }

    /// <summary>
    /// Changes the application resolution, kicks off coroutine that calls DoLayout on applicable UI elements after application resolution change
    /// </summary>
    public static IEnumerator SetScreenResolution( int width, int height )
    {
        // The caller's time scale is saved before time is frozen and restored only at the end, so
        // this coroutine must run to completion for time to resume. WaitForFrames counts frames,
        // so the freeze does not stall it.
        float currTimeScale = Time.timeScale;
        Time.timeScale = 0;

        Screen.SetResolution( width, height, Screen.fullScreen );

        // Wait two frames for layout to update -- Issue arises when we get custom layout elements before layuot updates
        yield return new WaitForFrames( 2 );

        // Only roots of the scene named SceneContainer are searched, and GetComponentsInChildren
        // without arguments skips inactive objects.
        var rootObjects = SceneManager.GetSceneByName("SceneContainer").GetRootGameObjects();

        foreach( var rootObject in rootObjects )
        {
            ICustomLayoutElement[] layoutElements = rootObject.GetComponentsInChildren<ICustomLayoutElement>();
            foreach( var element in layoutElements )
                element.DoLayout();
        }

        // FindObjectsOfTypeAll also returns inactive objects, so curtains are laid out even when
        // hidden.
        CatCurtainsScene[] curtains = Resources.FindObjectsOfTypeAll<CatCurtainsScene>();
        foreach( var curtain in curtains )
            curtain.DoLayout();

        // Wait for rendering to update
        yield return new WaitForFrames( 2 );

        Time.timeScale = currTimeScale;
    }

    public static Tweener TweenShake( Transform transform, float minRotation, float maxRotation, float speed, bool speedBased = true, int loops = -1 )
    {
        // Each completed step picks a new magnitude between minRotation and maxRotation, with the
        // opposite sign to the last target, so the object rocks side to side. When speedBased is
        // true, speed means degrees per second with linear easing; otherwise it is the step
        // duration.
        Vector3 startRot = transform.localEulerAngles;
        int currentLoop = 0;

        float rotAmount = UnityEngine.Random.Range( minRotation, maxRotation );
        rotAmount = Random.value >= 0.5f ? -rotAmount : rotAmount;
        Vector3 rotTarget = new Vector3( 0f, 0f, rotAmount );

        // The tween itself loops forever; the loops argument is enforced by the step callback
        // below.
        Tweener tween = transform.DOLocalRotate( rotTarget, speed, RotateMode.Fast ).SetLoops( -1 );

        if( speedBased )
            tween.SetEase( Ease.Linear ).SetSpeedBased();

        tween.OnStepComplete( () =>
        {
            rotAmount = UnityEngine.Random.Range( minRotation, maxRotation );
            rotTarget.z = rotTarget.z < 0f ? rotAmount : -rotAmount;

            // If loops given return to original rotation then kill tween once complete
            if( loops != -1 && currentLoop >= loops )
            {
                // With loops set to 3, the counter reads 0, 1 and 2 on the first three step ends,
                // each choosing a new side. It reads 3 on the fourth, which sends the tween back
                // to the start rotation.
                tween.ChangeEndValue( startRot );
                // Replaces the step callback, so the step that returns to the start rotation kills
                // the tween when it ends.
                tween.OnStepComplete( () =>
                {
                    tween.Kill();
                } );
            }
            // if we have an infinite loop - just continue switching targets
            else
            {
                tween.ChangeEndValue( rotTarget );
            }

            ++currentLoop;
        } );

        return tween;
    }

    public static Tweener TweenPulse( Transform transform, float scale = 1.1f, int loops = -1, float duration = 0.5f )
    {
        // Yoyo counts each direction as one loop, so 2 loops scale up and back down.
        return transform.DOScale( scale, duration ).SetLoops( loops, LoopType.Yoyo );
    }

    public static Sequence TweenSpin( Transform transform, float duration, float delay, bool randomDirection = false, int loops = -1 )
    {
        int numSteps = 4; // 360 / 90 degree increments

        bool doFlip = randomDirection ? UnityEngine.Random.Range( 0f, 1f ) < 0.5 : false;

        int prevZ = 0;
        Sequence spinSeq = DOTween.Sequence();

        for( int i = 0; i < numSteps; i++ )
        {
            // Targets are absolute world z angles of 90, 180, 270 and 360, or their negatives when
            // flipped. Each step takes a quarter of duration.
            prevZ = doFlip ? prevZ -= 90 : prevZ += 90;
            Tweener spinTween = transform.DORotate( new Vector3( 0, 0, prevZ ), duration / numSteps, RotateMode.Fast );

            // First spin is delayed
            if( i == 0 )
                spinTween.SetDelay( delay );

            // The delay sits on the first tween inside the sequence, so every sequence loop
            // repeats it.
            spinSeq.Append( spinTween );
        }

        spinSeq.SetLoops( loops ).Play();

        return spinSeq;
    }

    public static Tweener TweenPunch( Transform transform, Vector3 startScale, float duration = 0.4f, float targetScaleMultiplier = 1.2f )
    {
        // The punch is the growth over the start scale: a start of (1,1,1) with multiplier 1.2
        // gives (0.2,0.2,0.2).
        Vector3 punchAmount = (startScale * targetScaleMultiplier) - startScale;

        // The start value is forced to startScale, and a 0.1 second tween settles back on it once
        // the punch ends.
        return transform.DOPunchScale( punchAmount, duration, 8, 1.0f ).ChangeStartValue( startScale )
            .SetEase( Ease.OutSine ).OnComplete( () =>
            {
                transform.DOScale( startScale, 0.1f ).SetEase( Ease.OutSine );
            } );
    }

    public static Tweener TweenPunch( Transform transform, float duration = 0.4f, float targetScaleMultiplier = 1.2f )
    {
        return TweenPunch( transform, Vector3.one, duration, targetScaleMultiplier);
    }

    public static void TweenPunch( Transform[] transforms, float initialDelay = 0f, float duration = 0.4f, float targetScaleMultiplier = 1.15f )
    {
        float delayStep = 0.05f;
        int idx = 0;

        for( int i=0; i<transforms.Length; ++i )
        {
            // Inactive transforms are skipped without taking a delay slot. With an initial delay
            // of 0.1 and active, inactive, active entries, the punches start at 0.1 and 0.15
            // seconds.
            if( !transforms[i].gameObject.activeInHierarchy )
                continue;

            TweenPunch( transforms[i], duration, targetScaleMultiplier ).SetDelay( initialDelay + (delayStep * idx) );
            ++idx;
        }
    }

    public static void CurveText( TextMeshProUGUI textMesh, AnimationCurve animCurve, float curveScale )
    {
        // Sets clamping on the passed curve itself, so the caller's curve keeps these wrap modes.
        animCurve.preWrapMode = WrapMode.Clamp;
        animCurve.postWrapMode = WrapMode.Clamp;


        // Regenerates the mesh so textInfo matches the current text before its vertices are
        // edited.
        textMesh.ForceMeshUpdate();
        TMP_TextInfo textInfo = textMesh.textInfo;
        int charCount = textInfo.characterCount;

        if( charCount == 0 )
            return;

        float boundsMinX = textMesh.rectTransform.rect.width / 2;
        float boundsMaxX = -boundsMinX;

        for( int i=0; i < charCount; ++i )
        {
            if( !textInfo.characterInfo[i].isVisible )
                continue;

            int vertexIndex = textInfo.characterInfo[i].vertexIndex;
            int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;

            Vector3[] sourceVertices = textInfo.meshInfo[materialIndex].vertices;

            // Averages the x of vertices 0 and 2, opposite corners of the character quad, to find
            // its centre on the baseline.
            Vector3 charMidBaseline = new Vector2( (sourceVertices[vertexIndex + 0].x + sourceVertices[vertexIndex + 2].x) / 2, textInfo.characterInfo[i].baseLine );

            // Moves the quad so its baseline centre sits at the origin, letting the rotation below
            // pivot around that point.
            sourceVertices[vertexIndex + 0] += -charMidBaseline;
            sourceVertices[vertexIndex + 1] += -charMidBaseline;
            sourceVertices[vertexIndex + 2] += -charMidBaseline;
            sourceVertices[vertexIndex + 3] += -charMidBaseline;

            // Maps x into 0..1: with a width of 200, a character centred at 50 gives (50 + 100) /
            // 200 = 0.75.
            var zeroX = (charMidBaseline.x - boundsMaxX) / (boundsMinX - boundsMaxX);
            var zeroXOffset = zeroX + 0.0001f;

            var curveY = animCurve.Evaluate( zeroX ) * curveScale;
            var curveYOffset = animCurve.Evaluate( zeroXOffset ) * curveScale;

            Vector3 horizontal = new Vector3( 1, 0, 0 );
            // Samples the curve 0.0001 further along to get the slope direction at this character.
            Vector3 tangent = new Vector3( ((zeroXOffset * (boundsMinX - boundsMaxX)) + boundsMaxX), curveYOffset ) - new Vector3( charMidBaseline.x, curveY );

            // Acos of the dot product gives the unsigned angle to horizontal in degrees. A
            // negative cross z means the curve slopes down, so the angle becomes 360 minus it.
            float dot = Mathf.Acos( Vector3.Dot( horizontal, tangent.normalized ) ) * 57.2957795f;
            Vector3 cross = Vector3.Cross( horizontal, tangent );
            float angle = cross.z > 0 ? dot : 360 - dot;

            Matrix4x4 mtx = Matrix4x4.TRS( new Vector3( 0.0f, curveY, 0.0f ), Quaternion.Euler( 0f, 0f, angle ), Vector3.one );

            sourceVertices[vertexIndex + 0] = mtx.MultiplyPoint3x4( sourceVertices[vertexIndex + 0] );
            sourceVertices[vertexIndex + 1] = mtx.MultiplyPoint3x4( sourceVertices[vertexIndex + 1] );
            sourceVertices[vertexIndex + 2] = mtx.MultiplyPoint3x4( sourceVertices[vertexIndex + 2] );
            sourceVertices[vertexIndex + 3] = mtx.MultiplyPoint3x4( sourceVertices[vertexIndex + 3] );

            // Adding the offset back returns the bent quad to its place in the line.
            sourceVertices[vertexIndex + 0] += charMidBaseline;
            sourceVertices[vertexIndex + 1] += charMidBaseline;
            sourceVertices[vertexIndex + 2] += charMidBaseline;
            sourceVertices[vertexIndex + 3] += charMidBaseline;
        }

        textMesh.UpdateVertexData();
    }
}

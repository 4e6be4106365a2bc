/*
 * Drives a DragonBones armature drawn through a canvas. Show and Hide switch the object on and
 * off, and the Play methods start a looping clip at a random time. A private state tracks hidden
 * versus idle, so the mesh combiner and renderer fixup run again on the first play after a show.
 */
using DragonBones;
using Sirenix.OdinInspector;
using UnityEngine;

public class CatAnimController : MonoBehaviour 
{
	private enum State
	{
		None,
		Hidden,
		Idle,
	}

	[SerializeField]
	[Required]
	private UnityArmatureComponent _catAnim;

	private State CurrentState;
	private string CurrentAnim;

	public void Show() 
	{
		gameObject.SetActive(true);
		// Dropping Hidden to None makes the next PlayAnim redo the armature setup.
		if (CurrentState == State.Hidden) CurrentState = State.None;
	}

	public void SetTexture(Texture2D animAtlas)
	{
		_catAnim.GetComponent<RendererFixup>().SetTexture(animAtlas);
	}

	public void Hide()
	{
		if (CurrentState == State.Hidden) return;
		
		// Turns off the combiner and clears the canvas mesh before deactivating, so nothing stale
		// is drawn when the object is shown again.
		_catAnim.GetComponent<UnityCombineMeshs>().enabled = false;
		_catAnim.GetComponent<CanvasRenderer>().SetMesh(null);
		_catAnim.GetComponent<CanvasRenderer>().Clear();
		
		gameObject.SetActive(false);
		CurrentState = State.Hidden;
	}

	private void PlayAnim(string animName)
	{
		// Setup runs only when not already idle, so repeated plays while idle skip RunAwake and
		// the fixup.
		if(CurrentState != State.Idle)
		{
			_catAnim.RunAwake();
			_catAnim.GetComponent<UnityCombineMeshs>().dirty = true;
			_catAnim.GetComponent<UnityCombineMeshs>().enabled = true;
			_catAnim.GetComponent<RendererFixup>().Fixup();
		}

		// Asking for the clip already playing does nothing, so it isn't restarted. A new clip
		// starts at a random point within its duration.
		if (animName != CurrentAnim && _catAnim != null && _catAnim.dbanimation != null)
		{
			CurrentAnim = animName;
			var anim = _catAnim.armature.armatureData.animations[animName];
			_catAnim.dbanimation.GotoAndPlayByTime(anim.name, UnityEngine.Random.Range(0, anim.duration),-1);
			
			//Force an update
			_catAnim.GetComponent<UnityCombineMeshs>().dirty = true;
		}

		CurrentState = State.Idle;
	}

	public void PlayHungry()
	{
		PlayAnim("SadCat");
	}

	public void PlayFed()
	{
		PlayAnim("HappyCat");
	}

	public void PlayIdle()
	{
		PlayAnim("NormalCat");
	}

	public void SetClipRect(Rect clipRect)
	{
		_catAnim.GetComponent<RendererFixup>().canvas.EnableRectClipping(clipRect);
	}

	public void SetColor()
	{
	}
}

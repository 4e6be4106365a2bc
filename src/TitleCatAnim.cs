/*
 * Plays a looping or one-shot DragonBones armature animation after hiding bones chosen by
 * achievement progress. _hiddenAnimBones maps thresholds of unlocked percentage to bone names.
 * Before each play, the bones under the chosen threshold are made invisible.
 */
using System.Collections.Generic;
using DragonBones;
using Shared.Scripts.Achievements;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Zenject;
using AnimationState = DragonBones.AnimationState;

[RequireComponent(typeof(UnityArmatureComponent))]
[RequireComponent(typeof(RendererFixup))]
public class TitleCatAnim : SerializedMonoBehaviour
{
	[Inject] private AchievementService _achievements;
    public UnityArmatureComponent anim;
    [SerializeField, Required, OdinSerialize] private Dictionary<float, string[]> _hiddenAnimBones;

    public RendererFixup rendererFixup;

    private void Awake()
    {
        anim = GetComponent<UnityArmatureComponent>();
        rendererFixup = GetComponent<RendererFixup>();
    }

    public AnimationState PlayLoop()
    {
        return PlayAnim("FrontCatLoop", -1);
    }

    public AnimationState PlayZoom()
    {
        return PlayAnim("FrontCatZoom", 1);
    }

    private AnimationState PlayAnim(string animName, int playTimes = 1)
    {
        HideBones();
        rendererFixup.Fixup();
        return anim.dbanimation.Play(animName, playTimes);
    }

    private void HideBones()
    {
        try
        {
            // Without an achievement service the percentage is 0. The largest key not above it is
            // chosen: keys 0, 25 and 50 with 40% unlocked select 25, and if no positive key
            // qualifies, key 0 is used. Any exception, such as a missing key or bone, is
            // swallowed, so the animation still plays.
            float unlockedPct = _achievements != null ? _achievements.GetUnlockedPercent() : 0;
            
            float curKey = 0;
            foreach (float key in _hiddenAnimBones.Keys)
            {
                if (key <= unlockedPct && key > curKey)
                    curKey = key;
            }

            foreach (string bone in _hiddenAnimBones[curKey])
            {
                anim.armature.GetBone(bone).visible = false;
            }
        }
        catch { }
    }
}

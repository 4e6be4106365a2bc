/*
 * Plays the sound effect chosen in buttonSound on each click, through the injected CatSFXService.
 */
using CatGame.Scripts.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class CatLadyButton : MonoBehaviour, IPointerClickHandler
{
        [Inject] private CatSFXService _sfx;
        public CatSFXRepo.EventSoundEffect buttonSound;

        public void OnPointerClick(PointerEventData eventData)
        {
                _sfx.PlayEffect(buttonSound, 0, 0);
        }
}

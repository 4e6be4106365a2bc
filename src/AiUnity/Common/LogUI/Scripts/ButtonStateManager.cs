/*
 * Turns a button into a two-state toggle. Each click flips the pressed flag and shows
 * pressedSprite while pressed. The new state goes as an IButtonStateChange event to the nearest
 * handler on this object or its parents.
 */
using UI.Workspace;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;
using UnityEngine.Events;


namespace AiUnity.Common.LogUI.Scripts
{
    public class ButtonStateManager : MonoBehaviour
    {
        public Button Button { get; set; }
        public bool pressed;
        public Sprite pressedSprite;
        Image buttonImage;
        // Start is called before the first frame update
        void Start()
        {

            Button = GetComponent<Button>();
            Button.onClick.AddListener(ToggleButtonState);
            buttonImage = GetComponent<Image>();
            // buttonImage must be fetched before this call. The button starts pressed, so handlers
            // get state value 1 at startup.
            ToggleButtonState(true);
        }

        public void ToggleButtonState()
        {
            ToggleButtonState(!pressed);
        }

        public void ToggleButtonState( bool pressed )
        {
            this.pressed = pressed;
            // A null override makes the Image fall back to its normal sprite.
            buttonImage.overrideSprite = this.pressed ? pressedSprite : null;

            ButtonState toggleState = (ButtonState)( this.pressed ? 1 : 0 );
            ExecuteEvents.ExecuteHierarchy<IButtonStateChange>( gameObject, null, ( x, y ) => x.ButtonStateChange( toggleState ) );
        }
    }
}

/*
 * Grows the object's x and y scale by ScaleBy when the pointer enters, and shrinks it by the same
 * amount when it exits.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EnlargeOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public float ScaleBy = 0.1f;

    void Start()
    {
    }

    void Update()
    {
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
		transform.localScale += new Vector3 (ScaleBy, ScaleBy, 0);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
		transform.localScale += new Vector3 (-ScaleBy, -ScaleBy, 0);
    }
}

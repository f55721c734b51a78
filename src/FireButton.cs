/*
 * Fires once through EventManager on press; holdFire stays true from press until release, for code
 * that polls it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public bool holdFire;
    public void OnPointerDown(PointerEventData eventData)
    {
        holdFire = true;
        EventManager.instance.Fire();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        holdFire = false;
    }
}

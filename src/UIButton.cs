/*
 * Adds press feedback to a UI element. It grows slightly and plays optional sounds on press, then
 * returns to its resting scale on release. It can also pulse endlessly to draw attention.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Vector3 initialScale;
    public bool notifyButtonOnStart;
    public bool buttonSound;
    public bool itemSelectSound;

    private Tween notify;
    public void OnDeselect(BaseEventData eventData)
    {
    }

    public void OnSelect(BaseEventData eventData)
    {
    }

    private void OnEnable()
    {
        // The resting scale is read again on every enable, which is why OnDisable restores it
        // before the object goes away.
        initialScale = transform.localScale;
        if (notifyButtonOnStart)
        {
            NotifyButton();
        }
    }

    private void OnDisable()
    {
        if (notify != null)
        {
            notify.Kill(true);
        }
        transform.localScale = initialScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.DOScale(initialScale + (Vector3.one * .05f), .1f);
        if (buttonSound)
        {
            SoundManager.instance.PlaySound(AudioClipType.Button);
        }
        if (itemSelectSound)
        {
            SoundManager.instance.PlaySound(AudioClipType.SelectItem);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.DOScale(initialScale, .1f);
    }

    public void NotifyButton()
    {
        // Loops forever between the resting scale and a scale 0.1 larger, 0.75 s each way, until
        // it is killed.
        notify = transform.DOScale(initialScale + (Vector3.one * .1f), .75f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopNotifying()
    {
        // Expects NotifyButton to have run first; otherwise notify is null.
        notify.Kill(false);
        transform.localScale = initialScale;
    }
}

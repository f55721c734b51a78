/*
 * Turns pointer presses and drags on a UI background image into a movement vector on the X/Z plane
 * and moves the child knob image to match. OnPointerDown takes a first reading through OnDrag.
 * OnDrag scales the pointer position against the background size and clamps it to length 1.
 * OnPointerUp recenters everything. Horizontal and Vertical return the joystick axis when it is
 * nonzero and fall back to the Input axes otherwise.
 */
#region Namespaces

using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    #region Values

    #region Public Values

    /// <summary>
    /// Divisor for knob travel: with 2 and a background 200 wide, full deflection puts the knob 100
    /// units from its anchor.
    /// </summary>
    public float distanceFromCenter = 2;

    /// <summary>
    /// Y is always 0; X and Z carry the two stick axes.
    /// </summary>
    public Vector3 inputVector;

    // Mobile selective target
    public bool isSameTimeButton;
    bool deadZone;
    Vector3 mag;
    public bool motionStop;
    #endregion

    #region Private Values
    
    // Background initializing
    Image bgImage;
    // Joystick initializing
    Image joystickImage;

    bool firstTime = true;

    float hitTime = 0.8f;

    #endregion

    #endregion

    #region Unity Functions

    void Start()
    {
        bgImage = GetComponent<Image>();
        joystickImage = transform.GetChild(0).GetComponent<Image>();
        // The dead zone is fixed from isSameTimeButton here, so changing that flag after Start has
        // no effect.
        deadZone = isSameTimeButton;
        inputVector = Vector3.zero;
    }

    #endregion

    #region Event Functions

    public virtual void OnDrag(PointerEventData eventData)
    {
        Vector2 pos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImage.rectTransform, eventData.position, eventData.pressEventCamera, out pos))
        {
            // pos becomes a fraction of the background size, and the offsets below map it to stick
            // axes; pos (-0.25, 0.75) gives input (0.5, 0, 0.5).
            pos.x = (pos.x / bgImage.rectTransform.sizeDelta.x);
            pos.y = (pos.y / bgImage.rectTransform.sizeDelta.y);

            inputVector = new Vector3(pos.x * 2 + 1, 0, pos.y * 2 - 1);
            
            // The dead zone under 0.5 only applies when isSameTimeButton was set at Start;
            // otherwise small offsets pass through.
            if (inputVector.magnitude < 0.5f && deadZone)                                            // Magnitude is 0 to 1
            {
                inputVector = Vector3.zero;
            }
            else
            {
                // Vectors longer than 1 are normalized; (1,0,1) becomes about (0.71,0,0.71).
                inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;
            }
            joystickImage.rectTransform.anchoredPosition = new Vector3(inputVector.x * (bgImage.rectTransform.sizeDelta.x / distanceFromCenter), inputVector.z * (bgImage.rectTransform.sizeDelta.y / distanceFromCenter), 0);                                                                    // Pointer Up or Down(Mouse or Touch position)
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        motionStop = true;
        // Calling OnDrag here registers a tap even if the pointer never moves.
        OnDrag(eventData);
        hitTime = 0.8f;
        if (firstTime && deadZone)
        {
            firstTime = false;
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        motionStop = false;
        firstTime = true;
        // Release stops any running coroutine and zeroes the input, so Horizontal and Vertical
        // fall back to the Input axes.
        StopAllCoroutines();
        inputVector = Vector3.zero;
        joystickImage.rectTransform.anchoredPosition = Vector3.zero;
    }
    
    //Am I hit theory
    IEnumerator Hitt()
    {
        while (!firstTime)
        {
            yield return new WaitForSeconds(hitTime);
            hitTime = 0.1f;
        }
    }

    public float Horizontal()
    {
        // An X of exactly zero, as in a purely vertical drag, also falls back to the keyboard
        // axis.
        if (inputVector.x != 0) return inputVector.x;                           // Not zero will joystick position X
        else return Input.GetAxis("Horizontal");                                // Zero will keyboard input
    }

    public float Vertical()
    {
        if (inputVector.z != 0) return inputVector.z;                           // Not zero will joystick position Y
        else return Input.GetAxis("Vertical");                                  // Zero will keyboard input
    }

    #endregion
}

/*
 * Drives one screen's Animator from the controller's static screen-change event while enabled,
 * playing "Show" when its own screen type becomes current and "Hide" when it was the previous one.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour,IUIScreen
{
    public bool isSelected;
    public ScreenType screen;

    public Animator anim;

    public int speed = 4;

    private void Awake()
    {
        isSelected = false;
    }
    
    public void Show()
    {
        // Repeated Show calls while already selected are ignored; Hide has no such guard.
        if (!isSelected)
        {
            anim.SetFloat("speed", speed);
            isSelected = true;
            anim.Play("Show");
        }
    }

    public void Hide()
    {
        anim.SetFloat("speed", -speed);
        isSelected = false;
        anim.Play("Hide");
    }

    private void OnEnable()
    {
        UIScreenController.OnScreenChange += EventManager_OnScreenChange;
    }
    
    private void OnDisable()
    {
        UIScreenController.OnScreenChange -= EventManager_OnScreenChange;
    }

    void EventManager_OnScreenChange(ScreenType current, ScreenType prev)
    {
        if (current == screen)
            Show();
        else if (prev == screen)
            Hide();
    }
}

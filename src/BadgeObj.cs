/*
 * Selectable badge tile: a click marks it and raises a static event, and every enabled BadgeObj
 * with a different id hides its own flag, so only the clicked one stays marked. isSelected is set
 * from outside and marks the tile at Start without raising the event.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeObj : MonoBehaviour
{
    public Image selectedFlag;
    public Button buton;
    public int id;
    public string name;
    public bool isSelected;
    public Image BuyButtonBadgeImage;
    public delegate void ItemSelectEvent(int index);
    public static event ItemSelectEvent OnItemSelected;

    void Start()
    {
        buton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySound(AudioClipType.SelectItem);
            selectedFlag.gameObject.SetActive(true);
            if (OnItemSelected != null)
            {
                OnItemSelected(id);
            }
        });
        if (isSelected)
        {
            selectedFlag.gameObject.SetActive(true);
        }
    }
    private void OnEnable()
    {
        OnItemSelected += BadgeObj_OnItemSelected;
    }

    private void OnDisable()
    {
        OnItemSelected -= BadgeObj_OnItemSelected;
    }

    private void BadgeObj_OnItemSelected(int index)
    {
        if (index != id)
        {
            // The flag is switched off only when it is currently shown.
            if (selectedFlag.gameObject.active)
            {
                selectedFlag.gameObject.SetActive(false);
            }
        }
    }
}

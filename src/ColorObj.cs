/*
 * Colour swatch set up by Initialize from a Colors entry. A click marks the swatch and sends the
 * colour id through a static event that other swatches and ArmorObj listen to. It then asks
 * EventManager to close the selectable area. Swatches with a different id deselect themselves when
 * the event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ColorObj : MonoBehaviour
{

    public Button button;
    public Image selectedFlag;
    public Image itemImage;
    private int id;
    string colorKey = "colorKey";
    public delegate void ItemSelectEvent(int index);
    public static event ItemSelectEvent OnItemSelected;

    public void Initialize(Colors color, bool isSelected)
    {
        itemImage.color = color.color;
        // id is kept so the shared event handler can tell this swatch apart from the selected one.
        id = color.colorId;
        button.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySound(AudioClipType.SelectItem);
            selectedFlag.gameObject.SetActive(true);
            if (OnItemSelected != null)
            {
                OnItemSelected(color.colorId);
            }
            EventManager.instance.CloseSelectableArea();
        });
        if (isSelected)
        {
            selectedFlag.gameObject.SetActive(true);
        }
    }

    public void Deselect()
    {
        selectedFlag.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        OnItemSelected += ColorObj_OnItemSelected;
    }

    private void OnDisable()
    {
        OnItemSelected -= ColorObj_OnItemSelected;
    }

    private void ColorObj_OnItemSelected(int index)
    {
        if (index != id)
        {
            Deselect();
        }
    }
}

/*
 * Shows one selectable armor option, tinted in the player's current colour. Clicking it marks it
 * as selected and raises a static event that every ArmorObj shares. Each enabled instance then
 * clears its own flag unless the id matches, so only one choice stays marked. It also follows
 * ColorObj selections and retints itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmorObj : MonoBehaviour
{

    public Image ColorIm;
    public Button buton;
    public Image selectedFlag;
    public int id;
    public int armor;
    public static int ArmorConstant = 30;

    void Start()
    {
        Initialize();
        ColorIm.color = MainMenu.instance.colors[MainMenu.instance.ColorId].color;
    }

    public delegate void ItemSelectEvent(int armor, int id);
    public static event ItemSelectEvent OnItemSelected;
    public void Initialize()
    {
        buton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySound(AudioClipType.SelectItem);
            selectedFlag.gameObject.SetActive(true);
            if (OnItemSelected != null)
            {
                OnItemSelected(armor, id);
            }
        });
        if (MainMenu.instance.ArmorId == id)
        {
            selectedFlag.gameObject.SetActive(true);
        }
    }

    private void OnEnable()
    {
        OnItemSelected += ArmorObj_OnItemSelected;
        ColorObj.OnItemSelected += ColorObj_OnItemSelected;
    }

    private void ColorObj_OnItemSelected(int index)
    {
        ColorIm.color = MainMenu.instance.colors[index].color;
    }

    private void OnDisable()
    {
        OnItemSelected -= ArmorObj_OnItemSelected;
        ColorObj.OnItemSelected -= ColorObj_OnItemSelected;
    }

    private void ArmorObj_OnItemSelected(int armor, int id)
    {
        // The clicked instance also receives its own event, and the matching id keeps it marked.
        // Two objects that share an id would both stay marked.
        if (id != this.id)
        {
            selectedFlag.gameObject.SetActive(false);
        }
    }
}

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
        OnItemSelected += OnItemSelectedd;
    }

    private void OnDisable()
    {
        OnItemSelected -= OnItemSelectedd;
    }

    private void OnItemSelectedd(int index)
    {
        if (index != id)
        {
            if (selectedFlag.gameObject.active)
            {
                selectedFlag.gameObject.SetActive(false);
            }
        }
    }
}

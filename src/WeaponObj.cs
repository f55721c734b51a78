/*
 * Weapon tile built by Initialize from a Guns entry. A click marks it and sends the gun id through
 * a static event, so other tiles unmark themselves. It then opens the weapon area through
 * EventManager. A separate lock button sends its own click to EventManager, and the lock is hidden
 * when the commander badge purchase event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponObj : MonoBehaviour
{
    public Image selectedFlag;
    public Button buton;
    public Text nameText;
    public Image gunSprite;
    public Button LockedGun;
    private string name;
    private int id;
    public delegate void ItemSelectEvent(int index);
    public static event ItemSelectEvent OnItemSelected;
    public void Initialize(Guns gun, bool isSelected)
    {
        gunSprite.sprite = gun.gunSprite;
        nameText.text = gun.name;
        id = gun.id;
        LockedGun.onClick.AddListener(() =>
        {
            // id is read at click time, so it already holds the gun.id set above.
            EventManager.instance.LockedGun(LockedGun, id);
        });
        buton.onClick.AddListener(() =>
        {
            SoundManager.instance.PlaySound(AudioClipType.SelectItem);
            selectedFlag.gameObject.SetActive(true);
            if (OnItemSelected != null)
            {
                OnItemSelected(gun.id);
            }
            EventManager.instance.OpenWeaponArea();
        });
        if (isSelected)
        {
            selectedFlag.gameObject.SetActive(true);
        }
    }
    private void OnEnable()
    {
        OnItemSelected += WeaponObj_OnItemSelected;
        // Eger satin alırsak o disablenecek.
        EventManager.OnBuyCommanderBadge += EventManager_OnBuyCommanderBadge;
    }

    private void EventManager_OnBuyCommanderBadge()
    {
        LockedGun.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        OnItemSelected -= WeaponObj_OnItemSelected;
        EventManager.OnBuyCommanderBadge -= EventManager_OnBuyCommanderBadge;
    }

    private void WeaponObj_OnItemSelected(int index)
    {
        // Only tiles whose id differs react, and only when their flag is showing.
        if (index != id)
        {
            if (selectedFlag.gameObject.active)
            {
                selectedFlag.gameObject.SetActive(false);
            }
        }
    }
}

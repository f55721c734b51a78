/*
 * Runs the main menu loadout. The player's name, skin color, gun and armor level are kept in
 * PlayerPrefs and mirrored into the menu's images, stat sliders and the size of colorSelectParent.
 * Start restores the saved choices and builds one ColorObj and one WeaponObj per entry; for
 * players without the commander pass, one random gun other than the equipped one is marked locked.
 * Selection events from those objects and from EventManager feed the Color, Gun and ArmorId
 * setters, which save the choice and refresh the UI. InGame later reads Gun to set up a match.
 */
#region Namespaces

using DG.Tweening;

#endregion

#region Namespaces

using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
/// Skin entry: colorId is the value saved as the chosen color, and color tints the menu's color
/// button.
/// </summary>
[System.Serializable]
public class Colors
{
    public Color color;
    public int colorId;
    public Color colorTransparent;
}

public class MainMenu : MonoBehaviour
{
    #region Values

    /// <summary>
    /// Only the first Awake assigns it.
    /// </summary>
    public static MainMenu instance;

    #region EliteCommander Values

    public GameObject commanderButton;
    public Image BadgeImage;

    #endregion

    public InputField inputField;

    #region Selectable Values

    public RectTransform colorSelectParent;

    #endregion

    #region Armor Values

    public RectTransform ArmorArea;
    [HideInInspector]
    public int armor;
    string armorKey = "armorKey";
    /// <summary>
    /// Anchored x of the weapon area when shown (-530) and hidden (-750); y stays 90 in both.
    /// </summary>
    Vector2 weaponAreaScreenPos = new Vector2(-530, 90);
    Vector2 weaponAreaStartedPos = new Vector2(-750, 90);
    public Slider armorSlider;
    public Slider[] sliders;

    #endregion

    #region Selectable Values

    public RectTransform weaponArea;
    public bool weaponAreaIsOpen = false;
    Tween selectableAnimation;
    Tween armorAnimation;

    #endregion

    #region Color Values

    public Colors[] colors;
    Colors color;
    public Image colorButtonImage;
    string colorKey = "colorKey";
    public Transform content;
    [HideInInspector]
    public ColorObj[] colorObjs;
    public ColorObj colorPrefab;

    #endregion

    #region Gun Values

    public Image inGameImage;
    public Image currentWeaponImage;
    public Guns[] guns;
    [HideInInspector]
    public WeaponObj[] weaponObj;
    public WeaponObj weaponObjPrefab;
    public Transform contentWeapon;
    string gunKey = "gunKey";
    Guns gun;

    #endregion
    #endregion

    #region Unity Functions

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Commanders get the badge in place of the commander button from the first frame; the same
        // check runs again on the buy event.
        if (EliteCommanderPass.instance.IsEliteCommander) {
            commanderButton.SetActive(false);
            BadgeImage.sprite = CommanderPageScreen.instance.GetPlayerBadge();
            BadgeImage.gameObject.SetActive(true);
        }
    }

    void Start()
    {
        // The saved ColorId is used as an index into colors, and the setter writes that entry's
        // colorId back.
        Color = colors[ColorId];                                                                        // Get Selected Skin
        
        colorObjs = new ColorObj[colors.Length];                                                        // Color array
        weaponObj = new WeaponObj[guns.Length];                                                         // Weapon array
        inputField.text = PlayerName;                                                                   // Get Username
       
        // Gun is set before SetGuns and ArmorId, since both read gunId or Gun. Its setter fills
        // the stat sliders while armor is still 0.
        Gun = guns[gunId];                                                                              // Get Selected Gun
        
        SetColor();                                                                                     // Color Objects Settings

        SetGuns(EliteCommanderPass.instance.IsEliteCommander);                                          // Weapon Objects Settings

        // Assigning the stored value to itself runs the setter, which recomputes armor and the
        // weight slider from the current Gun.
        ArmorId = ArmorId;                                                                              // Get Selected Armor

        // Get Armor Parameter
        colorSelectParent.sizeDelta = new Vector2(100 + ArmorId * 10, 100 + ArmorId * 10);
        armorSlider.value = ArmorId;
    }

    #endregion

    #region Class Functions
    
    /// <summary>
    /// Falls back to a default name until SavePlayerName stores one.
    /// </summary>
    public string PlayerName
    {
        get { return PlayerPrefs.GetString("PlayerName", "Battle.io"); }
        set { PlayerPrefs.SetString("PlayerName", value); }
    }

    #region Pirate War

    public void PirateWar() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.lansavel.piratewar");
    }

    #endregion
    #region Armor Functions

    /// <summary>
    /// The setter saves the level, sets armor to level times ArmorObj.ArmorConstant, and adds a
    /// third of that amount to the gun weight on the first slider.
    /// </summary>
    public int ArmorId
    {
        get { return PlayerPrefs.GetInt(armorKey, 0); }
        set {
            PlayerPrefs.SetInt(armorKey, value);
            sliders[0].value = Gun.weight + value * ArmorObj.ArmorConstant / 3;
            armor = value * ArmorObj.ArmorConstant;
        }
    }

    /// <summary>
    /// The color selector grows 10 units per armor level, so level 3 gives 130 by 130.
    /// </summary>
    public void OnArmorChange()
    {
        ArmorId = (int)armorSlider.value;
        colorSelectParent.sizeDelta = new Vector2(100 + ArmorId * 10, 100 + ArmorId * 10);
    }
    /// <summary>
    /// Only id is used here; the armor argument is ignored.
    /// </summary>
    void ArmorObj_OnItemSelected(int armor, int id)
    {
        ArmorId = id;
        colorSelectParent.sizeDelta = new Vector2(100 + id * 10, 100 + id * 10);
    }

    #endregion
    
    #endregion

    #region Event Functions

    void OnEnable()
    {
        EventManager.OnChangeColorEvent += EventManager_OnChangeColorEvent;
        // If colorObject is clicked, Invoke color function
        ColorObj.OnItemSelected += ColorObj_OnItemSelected;

        // If weaponObject is clicked, Invoke weapon function
        WeaponObj.OnItemSelected += WeaponObj_OnItemSelected;

        ArmorObj.OnItemSelected += ArmorObj_OnItemSelected;

        // Open weapon selectable area
        EventManager.OnOpenWeaponArea += EventManager_OnOpenWeaponArea;
        EventManager.OnBuyCommanderBadge += EventManager_OnBuyCommanderBadge;

    }

    void EventManager_OnBuyCommanderBadge() {
        if (EliteCommanderPass.instance.IsEliteCommander) {
            commanderButton.SetActive(false);
            BadgeImage.sprite = CommanderPageScreen.instance.GetPlayerBadge();
            BadgeImage.gameObject.SetActive(true);
        }
    }

    void EventManager_OnChangeColorEvent(int val)
    {
        // Applies the step only when the new index is neither -1 nor colors.Length. From index 0 a
        // step of -1 is rejected, as is stepping past the last entry.
        if (ColorId + val != -1 && ColorId + val != colors.Length)
        {
            Color = colors[ColorId + val];
        }
    }
    
    public void SavePlayerName()
    {
        PlayerName = inputField.text;
    }

    void OnDisable()
    {
        EventManager.OnChangeColorEvent -= EventManager_OnChangeColorEvent;
        // If colorObject is clicked, Invoke color function
        ColorObj.OnItemSelected -= ColorObj_OnItemSelected;

        // If weaponObject is clicked, Invoke weapon function
        WeaponObj.OnItemSelected -= WeaponObj_OnItemSelected;

        ArmorObj.OnItemSelected -= ArmorObj_OnItemSelected;

        // Open weapon selectable area
        EventManager.OnOpenWeaponArea -= EventManager_OnOpenWeaponArea;
        EventManager.OnBuyCommanderBadge -= EventManager_OnBuyCommanderBadge;
    }

    public void EventManager_OnOpenWeaponArea()
    {
        // Only opens in the standard server (Servers.Standart); the one-gun servers ignore the request.
        if(ServerManager.instance.server != Servers.Standart)
        {
            return;
        }

        // Killing with complete=true snaps the old tween to its end, running its OnComplete and
        // flipping the open flag before the new target is picked.
        if (selectableAnimation != null)
        { selectableAnimation.Kill(true); }
        Vector2 vec = Vector2.zero;
        // The open flag picks the target: an open area slides back to the hidden position, a
        // closed one slides to the shown position.
        if (weaponAreaIsOpen)
        {
            vec = weaponAreaStartedPos;
        }
        else
        {
            vec = weaponAreaScreenPos;
        }
        // Over 0.618 s; the flag flips only on completion, so a second request mid-slide depends
        // on the Kill above to flip it first.
        this.selectableAnimation = weaponArea.DOAnchorPos(vec, .618f).OnComplete(() =>
        { weaponArea.anchoredPosition = vec; weaponAreaIsOpen = !weaponAreaIsOpen; });
    }



    #endregion

    #region Selectable Functions

    public int ColorId
    {
        // The saved color choice, 0 when nothing has been saved.
        get { return PlayerPrefs.GetInt(colorKey, 0); }
        set { PlayerPrefs.SetInt(colorKey, value); }
    }

    // Selected skin setting(put button image, change player's skin, save id)
    public Colors Color
    {
        get
        {
            return color;
        }
        set
        {
            color = value;
            ColorId = color.colorId;
            colorButtonImage.color = color.color;
        }
    }
    
    // Get Selected Color
    void ColorObj_OnItemSelected(int index)
    {
        Color = colors[index];
    }

    // Color array settings
    public void SetColor()
    {
        // I did this for non-recurring situations
        for (int i = 0; i < colors.Length; i++)
        {
            colorObjs[i] = Instantiate(colorPrefab);
            // Only the entry whose index equals the saved ColorId is initialized as selected.
            colorObjs[i].Initialize(colors[i], i == ColorId);

            // SetParent keeps the world transform, so scale is reset to one after parenting.
            colorObjs[i].transform.SetParent(content);
            colorObjs[i].transform.localScale = Vector3.one;
        }
    }
    #endregion

    #region Weapon Functions

    public int gunId
    {
        // The saved gun id, used directly as an index into guns.
        get { return PlayerPrefs.GetInt(gunKey, 0); }
        set { PlayerPrefs.SetInt(gunKey, value); }
    }

    // Selected skin setting(put button image, change player's skin, save id)
    public Guns Gun
    {
        get
        {
            return gun;
        }
        set
        {
            gun = value;
            currentWeaponImage.sprite = gun.gunSprite;
            inGameImage.sprite = gun.gunSpriteInGame;
            // Saves gun.id, which Start later uses as an index, then refreshes every stat slider.
            gunId = gun.id;

            SetAttribute();
        }
    }

    // Get Selected Weapon
    public void WeaponObj_OnItemSelected(int index)
    {
        Gun = guns[index];
    }

    // Get Selected Weapon Atrributes
    void SetAttribute()
    {
        // The weight slider adds a third of the current armor; before ArmorId is first set, armor
        // is still 0.
        sliders[0].value = Gun.weight + armor/ 3;
        sliders[1].value = Gun.accuracy;
        sliders[2].value = Gun.damage;
        sliders[3].value = Gun.range;
        sliders[4].value = Gun.fireRate;
    }

    /// <summary>
    /// Random.Range(1, guns.Length) never returns 0 or guns.Length, so the loop only retries when
    /// it lands on the equipped gunId; with 5 guns and gunId 2 the result is 1, 3 or 4.
    /// </summary>
    public int RandomGunLock()
    {
        int index = 0;
        while (index == 0 || index == gunId)
        {
            index = Random.Range(1, guns.Length);
        }
        return index;
    }

    // Weapon Objects Settings
    void SetGuns(bool isCommander)
    {
        // Stays 0 for commanders, and the lock check also requires a non-commander, so commanders
        // never see a locked gun.
        int lockedGunIndex = 0;
        if (!isCommander) {
            lockedGunIndex = RandomGunLock();
        }
        // I did this for non-recurring situations
        for (int i = 0; i < guns.Length; i++)
        {
            weaponObj[i] = Instantiate(weaponObjPrefab);
            // The gun whose index matches the saved gunId starts selected.
            weaponObj[i].Initialize(guns[i], i == gunId);

            if (lockedGunIndex == i && !isCommander) {
                weaponObj[i].LockedGun.gameObject.SetActive(true);
            }

            weaponObj[i].transform.SetParent(contentWeapon);
            weaponObj[i].transform.localScale = Vector3.one;
        }
    }

    #endregion
}

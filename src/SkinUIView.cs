/*
 * A single skin cell in the list. It shows a lock, a frame sprite and a tint based on whether the
 * skin is owned, equipped or buyable. Clicking it marks the skin as viewed, then hands the cell to
 * the recap view.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinUIView : MonoBehaviour, IBuyableShopItem
{
    public Image Visual;

    [HideInInspector]
    public Skin Skin;
    public Image Lock;
    public Image Cadre;

    public Sprite EquipedCadre;
    public Sprite DefaultCadre;
    public Sprite GoldCadre;
    public Sprite LockedCadre;

    public GameObject Pastille;

    [Header("Colors")]
    public Color EnableColor;
    public Color DisableColor;
    public Color DisableBotColor;

    public Image Eye;

    [Header("Selected")]
    public GameObject SelectedItem;

    SkinRecapView m_recapView;

    public void Build(SkinRecapView recap,Sprite spriteVisual)
    {
        m_recapView = recap;
        Visual.sprite=spriteVisual;
        CheckOwn();
        Eye.color = Skin.EyeColor;
    }

    /// <summary>
    /// Frame priority is equipped, then buyable (gold), then owned (default), then locked. The
    /// new-skin pastille comes from `LocalSaveData`.
    /// </summary>
    public void CheckOwn()
    {
        Pastille.SetActive(LocalSaveData.instance.IsNewSkin(Skin.ProductName));
        bool hasIt =string.IsNullOrEmpty(Skin.ProductName) || CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(Skin.ProductName);
        int skinID = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SkinID", 0);
        bool isEquip = skinID == Skin.ID;
        Lock.gameObject.SetActive(!hasIt);
        if (isEquip)
        {
            Cadre.sprite = EquipedCadre;
        }
        else
        {
            if (Purchaser.instance != null && Purchaser.instance.IsBuyableItem(Skin.ProductName))
            {
                Cadre.sprite = GoldCadre;
            }
            else
            {
                if (hasIt)
                {
                    Cadre.sprite = DefaultCadre;
                }
                else
                {
                    Cadre.sprite = LockedCadre;
                }
            }
        }
    }

    /// <summary>
    /// Clears this cell's selected marker first, which the clicked cell sets again after the recap
    /// view refreshes. Buyable, equipped and owned skins show untinted, owned-but-unequipped ones
    /// also tint the frame, and locked ones take `DisableBotColor`.
    /// </summary>
    public void CheckColor()
    {
        SelectedItem.SetActive(false);
        if (Purchaser.instance != null && Purchaser.instance.IsBuyableItem(Skin.ProductName))
        {
            Visual.color = Color.white;            
        }
        else
        {
            bool hasIt = string.IsNullOrEmpty(Skin.ProductName) || CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(Skin.ProductName);
            int skinID = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SkinID", 0);
            bool isEquip = skinID == Skin.ID;
            if (isEquip)
            {
                Visual.color = Color.white;
            }
            else
            {
                if (hasIt)
                {
                    Cadre.color = EnableColor;
                    Visual.color = Color.white;                    
                }
                else
                {
                    Visual.color = DisableBotColor;
                }
            }
        }
    }

    /// <summary>
    /// Always false, so this cell never reports itself as buyable through `IBuyableShopItem`.
    /// </summary>
    public bool Byable()
    {
        return false;
    }
    
    /// <summary>
    /// A forced click skips the click sound but otherwise behaves like a real one.
    /// </summary>
    public void OnClic(bool forced)
    {
        Pastille.SetActive(false);
        if (!forced)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_ClickOn_01");
        }
        LocalSaveData.instance.OnSkinView(Skin.ProductName);
        // The recap view refreshes all cells, clearing their markers, before this cell's marker is
        // switched on below.
        m_recapView.OnSkinChange(gameObject);
        SelectedItem.SetActive(true);
    }
}

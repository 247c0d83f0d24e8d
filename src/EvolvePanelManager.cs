/*
 * Plays a weapon evolve animation and then waits for the player to close it. Open sets the weapon
 * sprite from the current character and index at alpha 0, hides the close button and starts
 * EvolveEvent. EvolveEvent fades the icon in, moves it up, pops in the label, swaps the effects
 * and switches to the "_C" sprite before showing the close button. ProcessClose puts the children
 * back in their hidden start state and calls EvolveEnd on the item shop panel.
 */
using UnityEngine;
using System.Collections;

public class EvolvePanelManager : MonoBehaviour
{
    private MenuSceneManager _menuSceneManager;
    
    private int _selectedWeaponIndex;
    private UISprite _weaponSprite;
    
    private UIButton _closeButton;
    
    /// <summary>
    /// Hides the caption label and both text sprites so the panel starts blank, and hooks up the
    /// close button.
    /// </summary>
    void Awake()
    {
        this.transform.FindChild("Label (evolve)").gameObject.SetActive(false);
        this.transform.FindChild("Sprite (Txt_WeaponEvolve01)").gameObject.SetActive(false);
        this.transform.FindChild("Sprite (Txt_WeaponEvolve02)").gameObject.SetActive(false);
        
        this._weaponSprite = this.transform.FindChild("WeaponIcon/Sprite (Weapon)").GetComponent<UISprite>();
        
        this._closeButton = this.transform.FindChild("Button (close)").GetComponent<UIButton>();
        UIEventListener.Get(this._closeButton.gameObject).onClick += this.ProcessClose;
    }

    void Start()
    {
        // Both Start and Open look up MenuSceneManager on the direct parent only while it is null,
        // so Open still works if it runs before Start.
        if(this._menuSceneManager == null)
        {
            this._menuSceneManager = this.transform.parent.GetComponent<MenuSceneManager>();
        }
    }
    
    public void Open(int index)
    {
        if(this._menuSceneManager == null)
        {
            this._menuSceneManager = this.transform.parent.GetComponent<MenuSceneManager>();
        }
        this._selectedWeaponIndex = index;
        
        if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS)
        {
            // Uses the plain sprite name, with the 1-based index padded to two digits; EvolveEvent
            // swaps in the "_C" name at the end.
            this._weaponSprite.spriteName = "Ch01_Weapon" + string.Format("{0:00}", this._selectedWeaponIndex + 1);
            this._weaponSprite.transform.localRotation = Quaternion.identity;
        }
        else
        {
            this._weaponSprite.spriteName = "Ch02_Weapon" + string.Format("{0:00}", this._selectedWeaponIndex + 1);
            this._weaponSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 315));
        }
        this._weaponSprite.MakePixelPerfect();
        
        // Alpha 0 lets the coroutine fade the icon in from invisible, and the close button stays
        // hidden until the sequence ends.
        this._weaponSprite.alpha = 0;
        this._closeButton.transform.FindChild("label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(188);
        this.transform.FindChild("Label (evolve)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(189);
        this._closeButton.gameObject.SetActive(false);

        this.gameObject.SetActive(true);
        
        // Started by name, so it can also be stopped by that name.
        StartCoroutine("EvolveEvent");
    }
    
    /// <summary>
    /// A timed sequence. At +0.03 per frame the fade-in takes about 34 frames (0.03 × 34 = 1.02),
    /// and after that come a 1.2 s wait and a 1.5 s wait.
    /// </summary>
    IEnumerator EvolveEvent()
    {
        this._weaponSprite.transform.localPosition = Vector3.back;
        
        this.transform.FindChild("WeaponIcon").gameObject.SetActive(true);
        while(this._weaponSprite.alpha > 0)
        {
            this._weaponSprite.alpha -= 0.01f;
            yield return new WaitForEndOfFrame();
        }
        
        this._weaponSprite.MakePixelPerfect();
        this._weaponSprite.transform.localPosition = Vector3.back;
        
        this.transform.FindChild("WeaponIcon/Eff_Wakeup01").gameObject.SetActive(true);
        while(this.transform.FindChild("WeaponIcon/Sprite (Weapon)").GetComponent<UISprite>().alpha < 1)
        {
            this.transform.FindChild("WeaponIcon/Sprite (Weapon)").GetComponent<UISprite>().alpha += 0.03f;
            yield return new WaitForEndOfFrame();
        }
        
        // Moves the icon to y 170 over one second; ProcessClose moves it back to zero.
        TweenManager.GetSharedInstance().PositionEase(this.transform.FindChild("WeaponIcon").gameObject, TweenManager.EaseType.Linear, new Vector3(0, 170, 0), 1.0f, true);
        
        yield return new WaitForSeconds(1.2f);
        
        // The label starts at 4× scale and springs back to 1× with an elastic ease over 1.2 s.
        this.transform.FindChild("Label (evolve)").GetComponent<UILabel>().transform.localScale = new Vector3(4, 4, 4);
        this.transform.FindChild("Label (evolve)").gameObject.SetActive(true);
        TweenManager.GetSharedInstance().ScaleEase(this.transform.FindChild("Label (evolve)").gameObject, TweenManager.EaseType.EaseOutElastic, Vector3.one, 1.2f);
        
        yield return new WaitForSeconds(1.5f);
        
        this.transform.FindChild("WeaponIcon/Eff_Wakeup01").gameObject.SetActive(false);
        this.transform.FindChild("WeaponIcon/Eff_Wakeup02").gameObject.SetActive(true);
        
        if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS)
        {
            // This is the same "_C" name EnchantPanelManager shows for weapons whose stored level
            // is above 1000.
            this._weaponSprite.spriteName = "Ch01_Weapon" + string.Format("{0:00}", this._selectedWeaponIndex + 1) + "_C";
        }
        else
        {
            this._weaponSprite.spriteName = "Ch02_Weapon" + string.Format("{0:00}", this._selectedWeaponIndex + 1) + "_C";
        }
         
        this._closeButton.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Undoes what EvolveEvent turned on and returns WeaponIcon to zero after the tween, so the
    /// next Open starts from the same place, then calls EvolveEnd on the item shop panel.
    /// </summary>
    void ProcessClose(GameObject sender)
    {
        this.transform.FindChild("Label (evolve)").gameObject.SetActive(false);
        this.transform.FindChild("Sprite (Txt_WeaponEvolve01)").gameObject.SetActive(false);
        this.transform.FindChild("Sprite (Txt_WeaponEvolve02)").gameObject.SetActive(false);
        this.transform.FindChild("WeaponIcon").transform.localPosition = Vector3.zero;
        
        this.transform.FindChild("WeaponIcon").gameObject.SetActive(false);
        this.transform.FindChild("WeaponIcon/Eff_Wakeup01").gameObject.SetActive(false);
        this.transform.FindChild("WeaponIcon/Eff_Wakeup02").gameObject.SetActive(false);
        this._menuSceneManager._itemShopPanelManager.EvolveEnd();
        this.gameObject.SetActive(false);
    }
    
    void Update()
    {
    
    }
}

/*
 * Runs an enchant dialog for one weapon or angel. Open reads the target's stored level and the
 * XORed GetBlackSoul value to size the slider. The slider and arrow buttons then drive
 * SetEnchantInfo, which previews the new level, attack and cost. The OK button plays effects and
 * closes the panel after one second. When the GuestMode define reads "false" it commits through
 * the web server, and otherwise it commits at once; SaveEnchant then spends the cost, rewrites the
 * stored level list as a define string and refreshes the menu. Open must run before any slider
 * input, because it sets the type, index, price and step count that the other methods read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnchantPanelManager : MonoBehaviour
{
    /// <summary>
    /// Looked up in Start and used after a save to show the failure popup and refresh menu labels
    /// and item shop info.
    /// </summary>
    private MenuSceneManager _menuSceneManager;
    
    private UIButton _downButton;
    private UIButton _upButton;
    private UIButton _enchantButton;
    private UIButton _cancelButton;
    private UISlider _enchantSlider;
    
    public enum EnchantType {
        Weapon,
        Angel
    }
    private EnchantType _type;
    private int _maxEnchant;
    
    // Target
    private int _targetIndex;
    /// <summary>
    /// Cost of one enchant level. Open divides by it to count affordable levels, so it must be
    /// nonzero.
    /// </summary>
    private int _enchantPrice;
    
    /// <summary>
    /// Chosen enchant count. Only SetEnchantInfo sets it, and the OK button reads it.
    /// </summary>
    private int _numOfEnchant;
    
    private UISprite _targetSprite;
    private UILabel _targetAtkLabel;
    private UILabel _targetSpecialLabel;
    /// <summary>
    /// Read from the current character's weapon list even when the type is Angel, but only the
    /// Weapon branches use it.
    /// </summary>
    private int _targetLevel;
    private UILabel _targetLevelLabel;
    private UILabel _targetPriceLabel;
    
    private GameObject _enchantEffect;
    
    /// <summary>
    /// Mirrors the panel's visibility for IsActive. Open sets it, and both close paths clear it.
    /// </summary>
    private bool _isActive;
    
    /// <summary>
    /// Finds child widgets by fixed hierarchy names and wires the slider and buttons. If a child is
    /// renamed, FindChild returns null and the chained GetComponent call throws.
    /// </summary>
    void Awake()
    {
        this._downButton = this.transform.FindChild("ButtonBackEnchant").GetComponent<UIButton>();
        this._upButton = this.transform.FindChild("ButtonNextEnchant").GetComponent<UIButton>();
        this._enchantButton = this.transform.FindChild("ButtonOkEnchant").GetComponent<UIButton>();
        this._cancelButton = this.transform.FindChild("ButtonCancelEnchant").GetComponent<UIButton>();
        this._enchantSlider = this.transform.FindChild("Progress Bar (Enchant)").GetComponent<UISlider>();
        this._targetSprite = this.transform.FindChild("Sprite (EnchantItem)").GetComponent<UISprite>();
        this._targetAtkLabel = this.transform.FindChild("Label (Enchant Atk)").GetComponent<UILabel>();
        this._targetSpecialLabel = this.transform.FindChild("Label (Enchant SpecialOption)").GetComponent<UILabel>();
        this._targetLevelLabel = this.transform.FindChild("Label (Enchant Level)").GetComponent<UILabel>();
        this._targetPriceLabel = this.transform.FindChild("Label (Enchant Gold)").GetComponent<UILabel>();
        _enchantEffect = this.transform.FindChild("Eff_Enchant").gameObject;
        
        // Dragging the slider feeds OnValueChange, so the preview follows the slider as well as
        // the arrow buttons.
        EventDelegate.Add(this._enchantSlider.onChange, this.OnValueChange);
        
        UIEventListener.Get(this._downButton.gameObject).onClick += this.ProcessEnchantDownButton;
        UIEventListener.Get(this._upButton.gameObject).onClick += this.ProcessEnchantUpButton;
        UIEventListener.Get(this._enchantButton.gameObject).onClick += this.ProcessEnchantButton;
        UIEventListener.Get(this._cancelButton.gameObject).onClick += this.ProcessCloseButton;
    }

    void Start()
    {
        // Walks exactly three parents up, so the hierarchy must keep MenuSceneManager at that
        // depth or the reply handlers have no popup manager to use.
        this._menuSceneManager = this.transform.parent.parent.parent.GetComponent<MenuSceneManager>();
    }
    
    /// <summary>
    /// Loads the target's current figures and sizes the slider. It then resets to zero enchants
    /// with OK disabled and cancel enabled, and shows the panel.
    /// </summary>
    public void Open(EnchantType type, int targetIndex, int price)
    {
        _isActive = true;
        _type = type;
        
        this._targetIndex = targetIndex;
        this._enchantPrice = price;
        
        this._targetLevel = GameInformationStorage.GetSharedInstance().GetCurrentCharacterWeaponList()[this._targetIndex];
        switch (this._type)
        {
            case EnchantType.Weapon:
                if (GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS)
                {
                    // A stored level above 1000 selects the sprite with the "_C" suffix and is
                    // shown with 1000 subtracted.
                    if (this._targetLevel > 1000)
                    {
                        // Sprite names use the 1-based index padded to two digits; for example,
                        // index 2 gives Ch01_Weapon03, or Ch01_Weapon03_C above level 1000.
                        this._targetSprite.spriteName = "Ch01_Weapon" + string.Format("{0:00}", targetIndex + 1) + "_C";
                    }
                    else
                    {
                        this._targetSprite.spriteName = "Ch01_Weapon" + string.Format("{0:00}", targetIndex + 1);
                    }

                    this._targetSprite.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    if (this._targetLevel > 1000)
                    {
                        this._targetSprite.spriteName = "Ch02_Weapon" + string.Format("{0:00}", targetIndex + 1) + "_C";
                    }
                    else
                    {
                        this._targetSprite.spriteName = "Ch02_Weapon" + string.Format("{0:00}", targetIndex + 1);
                    }
                    // This character's weapon sprites are turned 315 degrees about z, while AMOS
                    // sprites keep the identity rotation.
                    this._targetSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 315));
                }
                
                // The bonus getters take the preview enchant count as their last argument. Here it
                // is 0 for the current value, and SetEnchantInfo passes the slider's count.
                _targetAtkLabel.text = "[f0ebdc]" + GameInformationStorage.GetSharedInstance().GetWeaponAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), this._targetIndex).ToString("n0") + " + " + GameInformationStorage.GetSharedInstance().GetWeaponBonusAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), this._targetIndex, 0);
                // The total is the weapon's attack plus its bonus, plus the equipped angel's
                // attack and bonus, all at current levels.
                float total = GameInformationStorage.GetSharedInstance().GetWeaponAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), this._targetIndex) + GameInformationStorage.GetSharedInstance().GetWeaponBonusAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), this._targetIndex, 0) + GameInformationStorage.GetSharedInstance().GetAngelAtk(GameInformationStorage.GetSharedInstance().GetAngelIndex()) + GameInformationStorage.GetSharedInstance().GetAngelBonusAtk(GameInformationStorage.GetSharedInstance().GetAngelIndex(), 0);
                _targetSpecialLabel.text = "[f0ebdc]" + total.ToString("n0");
                
                if (_targetLevel > 1000)
                {
                    _targetLevelLabel.text = "[f0ebdc]" + (_targetLevel - 1000).ToString();
                    // The step count is the number of affordable levels plus one, since position 0
                    // means none, and it is capped so the level never passes 999. Affordable
                    // levels are (GetBlackSoul() ^ Constants.davinci) / price, using integer
                    // division. Example: a shown level of 995 with 10 affordable gives 995 + 10 >
                    // 999, so steps = 999 − 995 + 1 = 5 and the slider offers 0 to 4.
                    if (_targetLevel - 1000 + (GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci) / this._enchantPrice > 999)
                    {
                        _enchantSlider.numberOfSteps = 999 - (_targetLevel - 1000) + 1;
                    }
                    else
                    {
                        // Integer division drops the remainder; for example, 250 / 100 gives 2
                        // affordable levels, so the slider has 3 steps.
                        _enchantSlider.numberOfSteps = (GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci) / this._enchantPrice + 1;
                    }
                }
                else
                {
                    _targetLevelLabel.text = "[f0ebdc]" + _targetLevel.ToString();
                    
                    if (_targetLevel + (GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci) / this._enchantPrice > 999)
                    {
                        _enchantSlider.numberOfSteps = 999 - _targetLevel + 1;
                    }
                    else
                    {
                        _enchantSlider.numberOfSteps = (GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci) / this._enchantPrice + 1;
                    }
                }

                break;
            case EnchantType.Angel:
                _targetSprite.spriteName = "Item_Angel" + targetIndex.ToString();
                _targetAtkLabel.text = "[f0ebdc]" +GameInformationStorage.GetSharedInstance().GetAngelAtk(this._targetIndex).ToString("n0") + " + " + GameInformationStorage.GetSharedInstance().GetAngelBonusAtk(this._targetIndex, 0);

                // Angel levels are read straight from the angel list and carry no 1000 offset.
                _targetLevelLabel.text = "[f0ebdc]" + GameInformationStorage.GetSharedInstance().GetAngelList()[this._targetIndex];

                // The same cap as for weapons: with angel level 10 and 3 affordable, 10 + 3 ≤ 999,
                // so steps = 4.
                if (GameInformationStorage.GetSharedInstance().GetAngelList()[targetIndex] + (GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci) / this._enchantPrice > 999)
                {
                    _enchantSlider.numberOfSteps = 999 - GameInformationStorage.GetSharedInstance().GetAngelList()[targetIndex] + 1;
                }
                else
                {
                    _enchantSlider.numberOfSteps = (GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci) / this._enchantPrice + 1;
                }
                
                // The total for an angel uses the current character's equipped weapon at its
                // current level, plus this angel's attack and bonus.
                float globalAtk = GameInformationStorage.GetSharedInstance().GetWeaponAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType())) + GameInformationStorage.GetSharedInstance().GetWeaponBonusAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType()), 0) + GameInformationStorage.GetSharedInstance().GetAngelAtk(this._targetIndex) + GameInformationStorage.GetSharedInstance().GetAngelBonusAtk(this._targetIndex, 0);
                _targetSpecialLabel.text = "[f0ebdc]" + globalAtk.ToString("n0");
                
                break;
            default:
                break;
        }
        
        // Resizes the sprite to its new image, because the name and size differ per target.
        this._targetSprite.MakePixelPerfect();
        
        this._targetPriceLabel.text = "0";
        // Starting at zero keeps the preview at current values and leaves OK disabled until a
        // positive count is picked.
        this._enchantSlider.value = 0;
        
        this._enchantButton.isEnabled = false;
        this._cancelButton.isEnabled = true;
       
        // Refills the captions on every open, so a language change applies the next time the panel
        // is shown.
        SetLanguage();
       
        this.gameObject.SetActive(true);
    }
    
    public void SetLanguage()
    {
        // Captions come from ScriptManager by numeric label id; the level caption is a fixed
        // "LEVEL".
        this.transform.FindChild("ButtonCancelEnchant/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(105);
        this.transform.FindChild("ButtonOkEnchant/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(94);
        this.transform.FindChild("StandingObject/Label (atk)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(79);
        this.transform.FindChild("StandingObject/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(157);
        this.transform.FindChild("StandingObject/Label (level)").GetComponent<UILabel>().text = "LEVEL";
        this.transform.FindChild("StandingObject/Label (Enchant Type)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(115);
    }
    
    void OnValueChange()
    {
        this.SetEnchantInfo(this._enchantSlider.value);
    }
    
    /// <summary>
    /// Moves one slider step. The slider spans 0 to 1 over numberOfSteps positions, so one step is
    /// 1/(steps − 1); for example, 5 steps gives 0.25.
    /// </summary>
    void ProcessEnchantUpButton(GameObject go)
    {
        _enchantSlider.value += 1f/(_enchantSlider.numberOfSteps - 1);
        this.SetEnchantInfo(_enchantSlider.value);
    }
    
    void ProcessEnchantDownButton(GameObject go)
    {
        _enchantSlider.value -= 1f/(_enchantSlider.numberOfSteps - 1);
        this.SetEnchantInfo(_enchantSlider.value);
    }
    
    void SetEnchantInfo(float value)
    {
        // Maps the 0 to 1 value back to a count by truncating (steps − 1) × value. Float steps can
        // land just under a whole number: 3 × 0.6666 = 1.9998 truncates to 1, but its fraction is
        // above 0.98, so the count becomes 2.
        _numOfEnchant = (int)((_enchantSlider.numberOfSteps - 1) * value);
        if((_enchantSlider.numberOfSteps - 1) * value % 1 > 0.98f)
        {
            _numOfEnchant++;
        }
        
        // OK is enabled only for a positive count, so zero enchants can't be committed.
        if(_numOfEnchant > 0)
        {
            _enchantButton.isEnabled = true;
        }
        else
        {
            _enchantButton.isEnabled = false;
        }
        
        switch (this._type)
        {
            case EnchantType.Weapon:
                // Recomputes the weapon's bonus at the previewed count, while the base attack
                // stays the same.
                this._targetAtkLabel.text = "[f0ebdc]" +GameInformationStorage.GetSharedInstance().GetWeaponAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), this._targetIndex).ToString("n0") + " + " + GameInformationStorage.GetSharedInstance().GetWeaponBonusAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), this._targetIndex, this._numOfEnchant);
                if(_targetLevel > 1000)
                {
                    // The display removes the 1000 offset; for example, stored 1005 with 3
                    // enchants shows 8.
                    this._targetLevelLabel.text = "[f0ebdc]" + (_targetLevel - 1000 + this._numOfEnchant);
                }
                else
                {
                    this._targetLevelLabel.text = "[f0ebdc]" + (_targetLevel + this._numOfEnchant);
                }
            
                // As in Open, the equipped angel stays at its current level, and only the weapon
                // bonus uses the preview count.
                float total = GameInformationStorage.GetSharedInstance().GetWeaponAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), this._targetIndex) + GameInformationStorage.GetSharedInstance().GetWeaponBonusAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), this._targetIndex, this._numOfEnchant) + GameInformationStorage.GetSharedInstance().GetAngelAtk(GameInformationStorage.GetSharedInstance().GetAngelIndex()) + GameInformationStorage.GetSharedInstance().GetAngelBonusAtk(GameInformationStorage.GetSharedInstance().GetAngelIndex(), 0);
                _targetSpecialLabel.text = "[f0ebdc]" + total.ToString("n0");
                break;
            case EnchantType.Angel:
                this._targetAtkLabel.text = "[f0ebdc]" +GameInformationStorage.GetSharedInstance().GetAngelAtk(this._targetIndex).ToString("n0") + " + " + GameInformationStorage.GetSharedInstance().GetAngelBonusAtk(this._targetIndex, this._numOfEnchant);
                this._targetLevelLabel.text = "[f0ebdc]" + (GameInformationStorage.GetSharedInstance().GetAngelList()[this._targetIndex] + this._numOfEnchant);
                
                // The equipped weapon stays at its current level, and only this angel's bonus uses
                // the preview count.
                float globalAtk = GameInformationStorage.GetSharedInstance().GetWeaponAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType())) + GameInformationStorage.GetSharedInstance().GetWeaponBonusAtk(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType(), GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType()), 0) + GameInformationStorage.GetSharedInstance().GetAngelAtk(this._targetIndex) + GameInformationStorage.GetSharedInstance().GetAngelBonusAtk(this._targetIndex, this._numOfEnchant);
                _targetSpecialLabel.text = "[f0ebdc]" + globalAtk.ToString("n0");
                break;
        }
        // The cost preview is price × count in an NGUI color tag; for example, 3 enchants at 100
        // each shows 300.
        this._targetPriceLabel.text = "[efd70f]" + (this._enchantPrice * _numOfEnchant).ToString();
    }
    
    /// <summary>
    /// Commits the chosen count. It locks both buttons, plays the sound, effect and halo, and
    /// schedules the close after one second. It then saves after a successful server reply, or at
    /// once when the server is skipped.
    /// </summary>
    void ProcessEnchantButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("Reinforce_Weapon");
        this._enchantButton.isEnabled = false;
        this._cancelButton.isEnabled = false;
        this._enchantEffect.SetActive(true);
        // The halo is loaded from Resources on each press, placed on the target sprite, and
        // destroyed by CloseEnchantPanel.
        GameObject halo = Instantiate(Resources.Load("Effects/UIEffect/Eff_Enchant_Halo_3")) as GameObject;
        halo.transform.parent = this.gameObject.transform;
        halo.transform.position = this._targetSprite.transform.position;
        
        StartCoroutine(CloseEnchantPanel(halo));
        
        // The order as sent: the reply may come after the panel was opened again for another item.
        EnchantType type = _type;
        CharacterType character = GameInformationStorage.GetSharedInstance().GetCurrentCharacterType();
        int targetIndex = _targetIndex, numOfEnchant = _numOfEnchant, enchantPrice = _enchantPrice;
        
        // Any GuestMode value other than "false" skips the server and saves locally right away.
        if (DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString().Equals("false"))
        {
            
            if (_type == EnchantType.Weapon)
            {
                WebServerManagerInstance.Instance().AsyncProcess(() => {
     			
                        // The server takes 1-based indices: the character type and the weapon
                        // index are each sent plus one.
                        return new WebProtocol.ToServer.BuyWeapon() {
                            character_idx = ((int)GameInformationStorage.GetSharedInstance().GetCurrentCharacterType()) + 1,
                            weapon_idx = this._targetIndex + 1,
                            upgrade = _numOfEnchant
                        };
                }, (WebProtocol.Response res) => {
                    WebProtocol.ToClient.BuyWeapon response = res as WebProtocol.ToClient.BuyWeapon;   
                    
                    // Code 0 means the server accepted, and only then is the cost spent and the
                    // level stored. Any other code shows the FailedToConnect popup and leaves the
                    // local data unchanged.
                    if (response.code == 0) {
                        this.SaveEnchant(type, character, targetIndex, numOfEnchant, enchantPrice);
                    } else {
                        this._menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect);
                    }
                });
            }
            else if (_type == EnchantType.Angel)
            {
                if (DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString().Equals("false"))
                {
                    WebServerManagerInstance.Instance().AsyncProcess(() => {
         			
                            // The angel index is sent 1-based, without a character index.
                            return new WebProtocol.ToServer.BuyAngel() {
                                angel_idx = this._targetIndex + 1,
                                upgrade = _numOfEnchant
                            };
                    }, (WebProtocol.Response res) => {
                        WebProtocol.ToClient.BuyAngel response = res as WebProtocol.ToClient.BuyAngel;   
                        
                        if (response.code == 0) {
                            this.SaveEnchant(type, character, targetIndex, numOfEnchant, enchantPrice);
                        } else {
                            this._menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect);
                        }
                    });
                }
                else
                {
                    this.SaveEnchant(type, character, targetIndex, numOfEnchant, enchantPrice);
                }
            }
        }
        else
        {
            this.SaveEnchant(type, character, targetIndex, numOfEnchant, enchantPrice);
        }
    }
    /// <summary>
    /// Applies an enchant to local data: it spends numOfEnchant × enchantPrice and rebuilds the
    /// target's list as a define string with the target entry raised. It then reloads storage and
    /// refreshes the menu labels and item shop info.
    /// </summary>
    void SaveEnchant(EnchantType type, CharacterType character, int targetIndex, int numOfEnchant, int enchantPrice)
    {
        // For example, 3 enchants at 100 each spends 300.
        int total = numOfEnchant * enchantPrice;
        
        GameInformationStorage.GetSharedInstance().UseBlackSoul(total);
        // Weapon format: each level with at least four digits followed by ", ", then the equipped
        // weapon last. With levels [5, 1003], target 1, 2 enchants and weapon 1 equipped, the
        // result is "0005, 1005, 1". The 1000 offset survives because the raw stored level is
        // written.
        string tempString = string.Empty;
        switch (type)
        {
            case EnchantType.Weapon:
                if (character == CharacterType.AMOS)
                {
                    // The lists are read from storage at save time, so other entries keep whatever
                    // storage holds when the reply arrives.
                    for (int i = 0; i < GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.AMOS).Count; i++)
                    {
                        if (i == targetIndex)
                        {
                            tempString += string.Format("{0:0000}", numOfEnchant + GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.AMOS)[i]);
                        }
                        else
                        {
                            tempString += string.Format("{0:0000}", GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.AMOS)[i]);
                        }
                        tempString += ", ";
                    }

                    tempString += GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon(CharacterType.AMOS);
                    DefineManager.Instance().SetDefine(DefineType.WeaponAmos, tempString);
                }
                else
                {
                    for (int i = 0; i < GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.ANDRA).Count; i++)
                    {
                        if (i == targetIndex)
                        {
                            tempString += string.Format("{0:0000}", numOfEnchant + GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.ANDRA)[i]);
                        }
                        else
                        {
                            tempString += string.Format("{0:0000}", GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.ANDRA)[i]);
                        }
                        tempString += ", ";
                    }

                    tempString += GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon(CharacterType.ANDRA);
                    DefineManager.Instance().SetDefine(DefineType.WeaponAndra, tempString);
                }

                // Reports the count to the mission tracker only after the new level is stored.
                MissionManager.Instance().EnchantWeapon(numOfEnchant);
                break;
            case EnchantType.Angel:
                // Angel levels are written without padding, followed by the equipped angel; for
                // example, [3, 7] with target 0 and 2 enchants gives "5, 7, " plus the equipped
                // angel.
                for (int i = 0; i < GameInformationStorage.GetSharedInstance().GetAngelList().Count; i++)
                {
                    if (i == targetIndex)
                    {
                        tempString += (numOfEnchant + GameInformationStorage.GetSharedInstance().GetAngelList()[i]).ToString();
                    }
                    else
                    {
                        tempString += GameInformationStorage.GetSharedInstance().GetAngelList()[i].ToString();
                    }
                    tempString += ", ";
                }

                tempString += GameInformationStorage.GetSharedInstance().GetEuipmenetAngel();
                DefineManager.Instance().SetDefine(DefineType.Angel, tempString);
                MissionManager.Instance().EnchantAngel(numOfEnchant);
                break;
        }
        
        // Storage is reloaded only after the define is set, and the labels and shop info are then
        // refreshed from it.
        GameInformationStorage.GetSharedInstance().ReloadData();
        this._menuSceneManager.RefreshLabel();
        this._menuSceneManager._itemShopPanelManager.SetItemInfo();
    }
    
    /// <summary>
    /// Started by the OK press. It waits one second for the effects to play, then closes the panel,
    /// hides the enchant effect and destroys the halo it was given.
    /// </summary>
    IEnumerator CloseEnchantPanel(GameObject go)
    {
        yield return new WaitForSeconds(1.0f);
        this.ProcessCloseButton(this.gameObject);
        this._enchantEffect.SetActive(false);
        Destroy(go);
    }
    
    /// <summary>
    /// Handles the cancel button and is also called by CloseEnchantPanel; the GameObject argument
    /// is ignored.
    /// </summary>
    void ProcessCloseButton(GameObject go)
    {
        _isActive = false;
        this.gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// Public close for other code, with the same effect as cancel.
    /// </summary>
    public void Close()
    {
        _isActive = false;
        this.gameObject.SetActive(false);
    }
}

/*
 * Fills a character status panel with the current character's stats and localized captions, and
 * hides it through its close button or Close. Open writes every label first and only then
 * activates the object. _isActive is set alongside each SetActive call, so callers can ask
 * IsActive without touching the GameObject.
 */
using UnityEngine;

public class CharacterStatusPanelManager : MonoBehaviour 
{
    private MenuSceneManager _menuSceneManager = null;

    private UIButton _closeButton;      // 닫기 버튼

    private bool _isActive = false;

	private void Awake()
    {
        _closeButton = transform.FindChild("ButtonClose").GetComponent<UIButton>();
        // The click is wired once here. This path plays the button sound before hiding, while
        // Close hides without a sound.
        UIEventListener.Get(_closeButton.gameObject).onClick += this.ProcessCloseButton;
    }

    public void Open()
    {
        if (_menuSceneManager == null)
            _menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();

        transform.FindChild("Label (Status)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(167);

        CharacterInformation info;
        // Any character type other than AMOS reads ANDRA's stats.
        if (GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS)
        {
            info = GameInformationStorage.GetSharedInstance().GetCharacterInformation(CharacterType.AMOS);
        }
        else
        {
            info = GameInformationStorage.GetSharedInstance().GetCharacterInformation(CharacterType.ANDRA);
        }

        // The "n0" format gives group separators and no decimals, e.g. 12345 shows as 12,345 in an
        // English culture. The three rate rows append " %".
        transform.FindChild("Label Num/Label (ATK Num)").GetComponent<UILabel>().text = info.nAttack.ToString("n0");
        transform.FindChild("Label Num/Label (HP Num)").GetComponent<UILabel>().text = info.nHP.ToString("n0");
        transform.FindChild("Label Num/Label (evasion Num)").GetComponent<UILabel>().text = info.nEvasion.ToString("n0") + " %";
        transform.FindChild("Label Num/Label (Critical Num)").GetComponent<UILabel>().text = info.nCritical.ToString("n0") + " %";
        transform.FindChild("Label Num/Label (Critical ATK Num)").GetComponent<UILabel>().text = info.nCriticalDamage.ToString("n0") + " %";

        // Weapon and angel names come from label 83 plus the id, so id 5 reads label 88. Ids of 4
        // or less leave the text empty.
        if (info._currentWeapon > 4)
        {
            transform.FindChild("Label Num/Label (Weapon Num)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(83 + info._currentWeapon);
        }
        else
        { 
            transform.FindChild("Label Num/Label (Weapon Num)").GetComponent<UILabel>().text = "";
        }
        
        if (info._currentAngel > 4)
        {
            transform.FindChild("Label Num/Label (Angel Num)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(83 + info._currentAngel);
        }
        else
        {
            transform.FindChild("Label Num/Label (Angel Num)").GetComponent<UILabel>().text = "";
        }

        transform.FindChild("Label Text/Label (ATK)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(79);
        transform.FindChild("Label Text/Label (HP)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(81);
        transform.FindChild("Label Text/Label (evasion)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(82);
        transform.FindChild("Label Text/Label (Critical)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(83);
        transform.FindChild("Label Text/Label (Critical ATK)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(84);
        transform.FindChild("Label Text/Label (Weapon)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(87);
        transform.FindChild("Label Text/Label (Angel)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(86);

        _isActive = true;
        this.gameObject.SetActive(true);
    }

    private void ProcessCloseButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        _isActive = false;
        this.gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void Close()
    {
        _isActive = false;
        this.gameObject.SetActive(false);
    }
}

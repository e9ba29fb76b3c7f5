/*
 * Shows one upgrade slot for the selected tank: hidden when the player lacks that tank type,
 * otherwise given its image and a text shown only while locked.
 */
using UnityEngine;

public class UnlockUpgradeButton : MonoBehaviour
{
    public UITexture textMesh;
    public UITexture texTank;
    private int buttonIndex;
    
    private void Awake()
    {
        // The index is the object name from character 11 on, so an 11-character prefix followed by
        // "2" gives 2; Awake also registers the button in ShowRoomManager.UpgradeButtons.
        buttonIndex = int.Parse(name.Substring(11));
        ShowRoomManager.UpgradeButtons.Add(this);
    }

    void Start()
    {
        UpdateUnlockStatus();
    }

    public void UpdateUnlockStatus()
    {
        bool isHaving = GameManager.HaveTankType(ShowRoomManager.selectedTankNumber + 1, buttonIndex);
        if (!isHaving)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            texTank.material = ShowRoomManager.ListUpgradeTankImage[Common.GetTankIndex(ShowRoomManager.selectedTankNumber + 1, buttonIndex)];

            bool isUnlocked = GameManager.IsTankUnlocked(ShowRoomManager.selectedTankNumber + 1, buttonIndex);
            if (isUnlocked)
            {
                textMesh.enabled=false;
            }
            else
            {
                textMesh.enabled = false;
                textMesh.enabled = true;
            }
        }
    }
}

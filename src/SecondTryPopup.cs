/*
 * Modal second-chance popup. Enabling it freezes time and picks a state from the player's second
 * chances and VP, and the CurrentState setter writes the matching message. Update hit-tests the
 * OK, Cancel and Restart elements on Fire1: OK spends a chance (adds 10 to lifesLeft) or buys one,
 * Cancel closes and ends the game, and Restart reloads the current level. Close restores the time
 * scale saved on enable.
 */
using UnityEngine;



public class SecondTryPopup : MonoBehaviour
{

    private enum PopupState
    {
        UseItem,
        BuyItem,
        PurchaseVP,
        Cancel,
        Success
    }

    public GUIElement buttonOk;
    public GUIElement buttonCancel;

    public GUIElement buttonRestart;

    public GUIText messageText;

    public LevelController controller;

    private PopupState state;
    /// <summary>
    /// Assigning the property refreshes messageText; PurchaseVP, Cancel and Success leave the text
    /// as it was.
    /// </summary>
    private PopupState CurrentState { get {return state;} 
        set
        {        
            state = value;
            switch (state)
            {
                case PopupState.UseItem:
                    messageText.text = "Use a second chance. \nYou have " + GameDataManager.SecondChances + " left";
                    break;
                case PopupState.BuyItem:
                    // Price comes from the first entry of the second-chance upgrade list, the same
                    // entry OnEnable and the purchase use.
                    messageText.text = "Buy a second chance for " + ShopItemDatabase.WorldUpgrades[WorldUpgradeType.SecondChance][0].Price.PriceTag;
                    messageText.text += "\nYou have " + GameDataManager.VP + " VP left";
                    break;
                case PopupState.PurchaseVP:
                    break;
            }			
        }
    }

    private float lastTimeScale = 1f;

    private void Close()
    {
        // Deactivating lets OnEnable run again, re-saving the time scale and state, the next time
        // the popup is shown.
        gameObject.SetActiveRecursively(false);
        Time.timeScale = lastTimeScale;
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            if (buttonOk.HitTest(Input.mousePosition))
            {
                // Reads the field directly, so OK does nothing in the other states.
                switch (state)
                {
                    case PopupState.UseItem:
                        FinalScore.Instance.lifesLeft += 10;
                        GameDataManager.SecondChances -= 1;
                        Close();
                        break;
                    case PopupState.BuyItem:
                        GameDataManager.SecondChances += 1;
                        GameDataManager.VP -= ShopItemDatabase.WorldUpgrades[WorldUpgradeType.SecondChance][0].Price.amount;
                        // After buying, the popup switches to UseItem, so a second OK press is
                        // needed to spend the chance.
                        CurrentState = PopupState.UseItem;
                        break;
                }
            }
            else if (buttonCancel.HitTest(Input.mousePosition))
            {
                Close();
				controller.GameOver();

            }
            else if (buttonRestart.HitTest(Input.mousePosition))
            {
                LoadLevel.Load(LoadLevel.LoadedLevelName, true);
            }
        }
        else if (CurrentState == PopupState.Cancel)
        {
            Close();
            controller.GameOver();
        }
    }

    void OnEnable()
    {
        // The saved value is restored by Close; Update is per frame and keeps running at time
        // scale 0.
        lastTimeScale = Time.timeScale;
        Time.timeScale = 0;

        if (GameDataManager.SecondChances > 0)
        {
            CurrentState = PopupState.UseItem;
        }
        else if (GameDataManager.VP >= ShopItemDatabase.WorldUpgrades[WorldUpgradeType.SecondChance][0].Price.amount)
        {
            CurrentState = PopupState.BuyItem;
        }
        else
        {
            CurrentState = PopupState.Cancel;
        }
    }
}

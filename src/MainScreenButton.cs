/*
 * A tab-style button. OnClick tints every grouped button's Background sprite white and tints its
 * own green if activateButton is set. With redirect, it opens the target through controller by the
 * window's name. Otherwise it sets the garage flag, opens targetWindow through UIController, and
 * returns the upgrade list to its main view when a filter is set.
 */
using UnityEngine;

public class MainScreenButton : MonoBehaviour
{
    public GameObject[] buttonsInGroup;

    public GameObject targetWindow;
    public UpgradeListHandler upgradeListHandler;
    public bool showGarage;
    public bool redirect;
    public bool activateButton = true;

    public ModificationType modificationListFilter = ModificationType.NONE;

    public bool showBackground = true;
    public string activeSprite = "button_sliced";
    public string inactiveSprite = "button_sliced";
    public ScreenController controller;
    
    void OnClick()
    {
        foreach (GameObject obj in buttonsInGroup)
        {
            // Each grouped object needs a child named "Background" with a UISprite.
            obj.transform.Find("Background").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
        }
        if (activateButton)
        {
            transform.Find("Background").GetComponent<UISprite>().color = new Color(0.0f, 1.0f, 0.0f);
        }
         
        if (redirect)
        {
            controller.ShowScreen(targetWindow.name);
        }
        else
        {
            if (!showGarage)
            {
                UIController.Instance.inGarage = false;
            }
            else
            {
                UIController.Instance.inGarage = true;
            }
            if (targetWindow != null)
            {
                UIController.Instance.ShowScreen(targetWindow, true, true, true, showBackground, true, false, true);
            }
            // Runs only when a filter is set and an UpgradeListHandler instance exists.
            if (modificationListFilter != ModificationType.NONE && UpgradeListHandler.Instance != null)
            {
                UpgradeListHandler.Instance.BackToMain();
            } 
        }

    }
}

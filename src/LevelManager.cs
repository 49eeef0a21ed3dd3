using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-wide state (player in the house or car, pause, weapon held) and the shared screens:
/// instructions, game over and the money total.
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    public bool isplayerInHouse;
    public bool isPlayerInCar;
    public bool isPaused;
    public bool isWeaponHold;

    /// <summary>
    /// Raised with the opposite of the pause flag, so listeners get true when the game runs again.
    /// </summary>
    public event System.Action<bool> TogglePause;

    public void CallTogglePause(bool pause)
    {
        isPaused = pause;
        if (TogglePause != null)
        {
            TogglePause(!pause);
        }
    }

    /// <summary>
    /// Shows the instruction panel with only the child at index active; each child holds one message.
    /// </summary>
    public void ShowInstruction(int index)
    {
        GameObject pannel = ReferanceManager.Instance.InstructionPannel;
        for (int i = 0; i < pannel.transform.childCount; i++)
        {
            pannel.transform.GetChild(i).gameObject.SetActive(i == index);
        }
        pannel.SetActive(true);
    }

    public void ShowGameOverPannel()
    {
        ReferanceManager.Instance.gameOverPannel.SetActive(true);
        ReferanceManager.Instance.playerControles.SetActive(false);
    }

    /// <summary>
    /// Adds to the saved "money" total, which the progress summary reads, and shows the new total.
    /// </summary>
    public void AddCash(int cash)
    {
        int money = PlayerPrefs.GetInt("money") + cash;
        PlayerPrefs.SetInt("money", money);
        ReferanceManager.Instance.moneyText.GetComponent<Text>().text = money.ToString();
    }
}

using UnityEngine;
using UnityEngine.UI;

public class LevelEnd : MonoBehaviour
{
    public Text starCount;
    public GameObject loseScreen;

    // The panel opens with the lose screen unless the level was won (also when it opens again
    // after Settings, when the state is OTHER).
    void OnEnable ()
    {
        loseScreen.SetActive(GameManager.gameManager.currentGameState != GameManager.AllGameStates.GAMEWIN && !UIManager.ui.bGameWon);
    }
}

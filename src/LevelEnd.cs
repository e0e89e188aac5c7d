using UnityEngine;
using UnityEngine.UI;

public class LevelEnd : MonoBehaviour
{
    public Text starCount;
    public GameObject loseScreen;
}

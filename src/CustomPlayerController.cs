using UnityEngine;

public class CustomPlayerController : MonoBehaviour
{
    // A one-hit shield: the road rules clear it instead of taking a life.
    public bool noDamage;
}

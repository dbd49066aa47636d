using UnityEngine;
using UnityEngine.UI;

public class RestartButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Bound to whichever player is the instance when this Start runs.
        GetComponent<Button>().onClick.AddListener(PlayerController.Instance.IntentionalRestart);
    }
}

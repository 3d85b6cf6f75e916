using UnityEngine;

/// <summary>
/// The main menu. Its CanvasGroupFade is faded back in when a game ends.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public static MainMenu Instance;
    public CanvasGroupFade canvasGroup;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}

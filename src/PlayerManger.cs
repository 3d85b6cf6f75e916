using TMPro;
using UnityEngine;

public class PlayerManger : MonoBehaviour
{
    public static PlayerManger Instance;
    public int braveResource;
    public int maxBraveResource;
    public int totalCycles;
    public TextMeshProUGUI cyclesNumber;

    private void Awake()
    {
        // Check if an instance already exists
        if (Instance != null)
        {
            // If an instance already exists and it's not this one, destroy this one
            Destroy(gameObject);
        }
        else
        {
            // If no instance exists, set this instance as the instance
            Instance = this;
            // Keep this instance alive across scene loads
            DontDestroyOnLoad(gameObject);
        }

        // Runs even on a duplicate being destroyed, because Destroy is deferred and there is no
        // return. It refills the resource to its maximum.
        braveResource = maxBraveResource;
    }

    public void UseBraveResource()
    {
        // The cost is the acting unit's braveNum, read from BattleManager.
        braveResource -= BattleManager.Instance.currentUnit.braveNum;
    }

}

/*
 * Keeps a single persistent object across scene loads and holds two static flags. Every Awake,
 * including a duplicate's, resets _isUnlockAllItemsClicked to false before the duplicate check
 * runs.
 */
using UnityEngine;

public class DonotDestroy : MonoBehaviour
{
    private static DonotDestroy instance = null;

    public static DonotDestroy Instance
    {
        get { return instance; }
    }

    public static bool _isAddShown;
    public static bool _isUnlockAllItemsClicked;

    private void Awake()
    {
        _isUnlockAllItemsClicked = false;
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
}

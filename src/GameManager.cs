/*
 * Switches between the main menu, gameplay and end-screen panels. On Start it caches each panel's
 * RectTransformFlyIn and leaves only the main menu active. StartGame and EndGame then activate the
 * next panel and run an out-transition on the current panel alongside an in-transition on the
 * next.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager reference;

    public GameObject mainMenuPanel;
    public GameObject gameplayPanel;
    public GameObject endScreenPanel;

    RectTransformFlyIn mainMenuFlyIn;
    RectTransformFlyIn gameplayFlyIn;
    RectTransformFlyIn endScreenFlyIn;

    void Awake()
    {
        if (reference == null)
        {
            reference = this;
        }
        else if (reference != null)
        {
            Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The null checks let a scene omit a panel. StartGame and EndGame use the cached fly-ins
        // without checks, so they need every panel they touch.
        if (mainMenuPanel != null)
        {
            mainMenuFlyIn = mainMenuPanel.GetComponent<RectTransformFlyIn>();
            mainMenuPanel.SetActive(true);
        }
        if (gameplayPanel != null)
        {
            gameplayFlyIn = gameplayPanel.GetComponent<RectTransformFlyIn>();
            gameplayPanel.SetActive(false);
        }
        if (endScreenPanel != null)
        {
            endScreenFlyIn = endScreenPanel.GetComponent<RectTransformFlyIn>();
            endScreenPanel.SetActive(false);
        }
    }

    public void StartGame()
    {
        gameplayPanel.SetActive(true);
        mainMenuFlyIn.StartTransition(false, true);
        gameplayFlyIn.StartTransition(true, true);
    }

    public void EndGame()
    {
        endScreenPanel.SetActive(true);
        gameplayFlyIn.StartTransition(false, true);
        endScreenFlyIn.StartTransition(true, true);
    }
}

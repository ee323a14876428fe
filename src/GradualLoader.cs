/*
 * Activates scene objects in two stages: the game and UI managers at start, then the canvas,
 * capture-save and gallery-refresh objects on every left click or tap.
 */
using UnityEngine;

public class GradualLoader : MonoBehaviour
{
    public GameObject CanvasGO;
    public GameObject UIManagerGO;
    public GameObject GameManagerGO;
    public GameObject CaptureSaveGO;
    public GameObject RefreshGalleryGO;

    void Start()
    {
        GameManagerGO.SetActive(true);
        UIManagerGO.SetActive(true);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CanvasGO.SetActive(true);
            CaptureSaveGO.SetActive(true);
            RefreshGalleryGO.SetActive(true);
        }
    }
}

/*
 * Button handlers for the end screen: panels close and open through their RectTransformFlyIn
 * transitions, and reset reloads the active scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndScreenUI : MonoBehaviour
{
    public void ResetScene()
    {
        StartCoroutine(WaitToReset());
    }

    public void ClosePanel(GameObject go)
    {
        AudioManager.reference.PlaySFX();
        go.GetComponent<RectTransformFlyIn>().StartTransition(false, false);
    }

    public void OpenPanel(GameObject go)
    {
        StartCoroutine(WaitToOpen(go));
    }

    IEnumerator WaitToOpen(GameObject go)
    {
        // Deactivating the panel and waiting a second makes it reappear before its fly-in starts,
        // even if it was already showing.
        go.SetActive(false);
        yield return new WaitForSeconds(1f);
        go.SetActive(true);
        go.GetComponent<RectTransformFlyIn>().StartTransition(true, false);
    }

    IEnumerator WaitToReset()
    {
        AudioManager.reference.PlaySFX();
        // The short delay lets the click sound start before the scene reloads.
        yield return new WaitForSeconds(0.2f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}

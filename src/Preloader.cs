/*
 * Shows a loading bar while the game scene loads in the background, and holds activation until the
 * bar is full. The bar's x scale follows load progress, then eases to full over about half a
 * second before the scene may switch in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Preloader : MonoBehaviour
{
    public Transform progressBar;
    public Text loadingText;
    float lerpAmt;


    void Start()
    {
        StartCoroutine(LoadAsync());
    }

    IEnumerator LoadAsync()
    {
        yield return new WaitForSeconds(0.5f);
        AsyncOperation async = SceneManager.LoadSceneAsync("GameScene");
        // With activation held back, Unity stops reporting progress at 0.9, so the loop below only
        // waits for 0.8.
        async.allowSceneActivation = false;
        float maxScale = 1;

        progressBar.gameObject.SetActive(true);
        loadingText.text = "LOADING...";

        while (async.progress < 0.8f)
        {
            progressBar.localScale = new Vector3(async.progress * maxScale, progressBar.localScale.y, progressBar.localScale.z);

            yield return null;
        }

        lerpAmt = 0;

        Vector3 startScale = progressBar.localScale;
        Vector3 targetScale = new Vector3(maxScale, progressBar.localScale.y, progressBar.localScale.z);

        while (lerpAmt < 1)
        {
            lerpAmt += 2 * Time.deltaTime;
            progressBar.localScale = Vector3.Lerp(startScale, targetScale, lerpAmt);
            yield return null;
        }

        loadingText.text = "Almost done...";

        async.allowSceneActivation = true;
    }
}

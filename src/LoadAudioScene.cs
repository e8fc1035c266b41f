/*
 * Loads the audio scene additively once per run, preferring the mobile scene and falling back to
 * the web one. IsReady is set when the scene has loaded.
 */
using Utilities.SingletonPattern;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadAudioScene : SingletonBehaviour
{
    /// <summary>
    /// This flag is static, so it holds across instances and scene changes, and later instances
    /// skip loading.
    /// </summary>
    private static bool m_audioSceneLoaded = false;

    private void AudioSceneLoaded(Scene s, LoadSceneMode mode)
    {
        // The handler unsubscribes at once, so only the first scene load after subscribing sets
        // IsReady.
        SceneManager.sceneLoaded -= AudioSceneLoaded;
        IsReady = true;
    }

    protected override void OnAwake()
    {
        if (!m_audioSceneLoaded)
        {
            // Subscribing comes before LoadScene, so the load event can't be missed.
            SceneManager.sceneLoaded += AudioSceneLoaded;

            // Load scene. Check if platform is supported.
            if (Application.CanStreamedLevelBeLoaded("AudioScene_Mobile"))
            {
                SceneManager.LoadScene("AudioScene_Mobile", LoadSceneMode.Additive);

            }
            else
            {
                // Load WEB build instead if mobile doesn't work. e.g. standalone build.
                Debug.LogError("Loading WEB version of audio scene in MOBILE game... some music will be missing!");
                SceneManager.LoadScene("AudioScene_Web", LoadSceneMode.Additive);
            }
        }

        m_audioSceneLoaded = true;
    }
}

/*
 * Keeps one services root object alive across scene loads. EnsureLoaded loads its scene additively
 * when needed, and WaitForServices yields until Start has stored the instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ServicesRoot : MonoBehaviour
{
    public static string Name = "GameRoot";

    private static bool _isAlive;
    private static ServicesRoot Instance { get; set; }

    private void OnEnable()
    {
        _isAlive = true;
    }

    IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;

        yield return null;
    }

    public static IEnumerator EnsureLoaded() //helper method to load up the services root if it isn't
    {
        // The flag is set before the load, so repeat calls return at once instead of loading the
        // scene twice.
        if(_isAlive) yield break;

        _isAlive = true;

        SceneManager.LoadScene(Name, LoadSceneMode.Additive);
        yield return WaitForServices();
    }

    public static IEnumerator WaitForServices()
    {
        while(Instance == null) {
            yield return null;
        }
    }
}

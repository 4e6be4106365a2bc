/*
 * On Start, destroys the Zenject project context object and then loads the boot scene, which
 * restarts the game from scratch.
 */
using Zenject;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RebootRoot : MonoBehaviour
{
    public static readonly string Name = "Reboot";

    private void Start()
    {
        Destroy(ProjectContext.Instance.gameObject);
        SceneManager.LoadScene("BootScene");
    }
}

/*
 * Dialog scene root: RunDialog shows the dialog and yields each frame until Close clears the
 * active flag; the assert rejects starting it while it is already running.
 */
using System.Collections;
using ModestTree;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

public class LevelCompleteDialogRoot : SceneRoot
{
    [SerializeField] [Required] private GameObject dialog;
    
    private bool _active = false;

    private void Awake()
    {
        dialog.SetActive(false);
    }

    public IEnumerator RunDialog()
    {
        Assert.IsEqual(_active, false);
        
        _active = true;
        dialog.SetActive(true);

        while (_active)
        {
            yield return null;
        }
    }

    public void Close()
    {
        _active = false;
    }
}

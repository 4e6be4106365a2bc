/*
 * Shows modal dialogs by adding a dialog scene through the scene director, waiting for its root to
 * report ready, running its dialog routine and then destroying the root. The yes/no dialog
 * disables the back button manager for its whole run and reports the answer through an AsyncTask.
 * The OK dialog instead pushes its close handler onto the back button stack, so pressing back
 * dismisses it.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class DialogService
{
    [Inject]
    private SceneDirector _director;

    [Inject]
    private BackButtonManager _backBtnMgr;

    public IEnumerator RunDialogRoutine(Shared.Scripts.AsyncTask<bool> result, 
                                        string title, 
                                        string message, 
                                        string yesStr, 
                                        string noStr, 
                                        bool cancellable)
    {
        _backBtnMgr.enabled = false;
        var loadComplete = _director.AddNewScene<ChoiceDialogRoot>();
        yield return loadComplete;

        yield return loadComplete.Root.Ready;
        yield return loadComplete.Root.DialogRoutine(result, title, message, yesStr, noStr, cancellable);

        GameObject.Destroy(loadComplete.Root.gameObject);
        _backBtnMgr.enabled = true;
    }

    public Shared.Scripts.AsyncTaskStatusT<bool> RunDialog( MonoBehaviour owner,
                                                            string title, 
                                                            string message, 
                                                            string yesStr=null, 
                                                            string noStr=null, 
                                                            bool cancellable=false)
    {
        Shared.Scripts.AsyncTask<bool> result = new Shared.Scripts.AsyncTask<bool>();

        // The routine runs on owner, so it stops if owner is disabled or destroyed.
        owner.StartCoroutine(RunDialogRoutine( result, title, message, yesStr, noStr, cancellable ));

        return result;
    }


    public IEnumerator RunOKDialog(string title, string message)
    {
        var loadComplete = _director.AddNewScene<OKDialogRoot>();
        yield return loadComplete;

        yield return loadComplete.Root.Ready;
        _backBtnMgr.Push( loadComplete.Root.CloseDialog );
        yield return loadComplete.Root.RunDialogRoutine(title, message);
        // Pop takes the same delegate pushed above and runs only after the dialog routine
        // finishes.
        _backBtnMgr.Pop( loadComplete.Root.CloseDialog );

        GameObject.Destroy(loadComplete.Root.gameObject);
    }
}

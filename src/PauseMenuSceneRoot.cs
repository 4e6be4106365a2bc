/*
 * Pause menu dialog. RunDialog slides the menu in, registers HideMenu on the back-button stack and
 * returns a task that completes with true when quitting or false after the menu is hidden. A
 * coroutine holds the reported task and waits on `_complete`. HideMenu and QuitGame are the only
 * paths that set it, and each unregisters from the back-button stack.
 */
using System.Collections;
using Shared.Scripts;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;



public class PauseMenuSceneRoot : SceneRoot
{
    [Inject] private BackButtonManager _backBtnMgr;
    
    [SerializeField] [Required] private GameObject _menuContainer;
    [SerializeField] [Required] private CanvasGroup _background;

    private PauseMenuUI _pauseMenu;

    /// <summary>
    /// The menu sits 600 units to the right when hidden and slides to the origin when shown.
    /// </summary>
    private Vector3 outPos = new Vector3(600, 0, -1);
    private Vector3 inPos = new Vector3(0, 0, -1);

    private bool _hiding = false;

    private AsyncTask<bool> _result;
    private bool _complete;

    protected override void Go()
    {
        _background.alpha = 0f;
        gameObject.SetActive(false);
        _menuContainer.transform.localPosition = outPos;
        _pauseMenu = GetComponentInChildren<PauseMenuUI>();
    }

    public AsyncTaskStatusT<bool> RunDialog()
    {
        var task = new AsyncTask<bool>();
        ShowMenu();
        StartCoroutine(RunDialogRoutine(task));
        return task;
    }

    private IEnumerator RunDialogRoutine(AsyncTask<bool> result)
    {
        _result = result;
        _complete = false;
        while (!_complete)
        {
            yield return null;
        }
    }

    private void ShowMenu()
    {
        // Pushed here and popped in HideMenu or QuitGame, so each show has one matching pop.
        _backBtnMgr.Push(HideMenu);
        gameObject.SetActive(true);
        _pauseMenu.OnShow();
        _background.DOFade(1f, 0.35f);
        _menuContainer.transform.localPosition = outPos;
        _menuContainer.transform.DOKill();
        _menuContainer.transform.DOLocalMove(inPos, 0.35f).SetEase(Ease.OutCubic);
    }

    public void HideMenu()
    {
        _backBtnMgr.Pop(HideMenu);
        _hiding = true;
        _pauseMenu.OnHide();
        _background.DOFade(0f, 0.35f);
        _menuContainer.transform.DOKill();
        _menuContainer.transform.DOLocalMove(outPos, 0.35f).SetEase(Ease.InSine).OnComplete(() => 
        {
            _hiding = false;
            // The task reports false only after the slide-out finishes, and the object is
            // deactivated at the same point.
            _result.Complete(false);
            _complete = true;
            gameObject.SetActive(false);
        });
    }

    public void QuitGame()
    {
        // Ignored during a slide-out or after a result has been given, so the task completes only
        // once.
        if (_hiding || _complete)
            return;
        _backBtnMgr.Pop(HideMenu);
        _result.Complete(true);
        _complete = true;
    }
}

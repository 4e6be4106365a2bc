/*
 * Tutorial speech panel driven step by step by a TutorialUI passed to Init. Start clones the panel
 * material so colour tweens affect only this panel, and starts the looping pulse on the continue
 * icon. RunBlockingRoutine shows the blocking and click panels and waits for CompleteDialog.
 * SetText, MoveDialog, SetActionMode, ShowDialog and HideDialog animate the text, position and
 * colour in between.
 */
using System.Collections;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using CatGame.Scripts.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TutorialDialogRoot : SceneRoot
{
   [Inject] private LocalisationService _localisation;
   
   private RectTransform _panelTransform;
   
   [SerializeField] [Required] private Image _panelImage;
   [SerializeField] [Required] private GameObject _clickPanel;

   [SerializeField] [Required] private GameObject _blockerPanel;
   
   [SerializeField] [Required] private TextMeshProUGUI _tutorialText;
   [SerializeField] [Required] private Transform _continueIcon;

   [SerializeField] [ColorUsage(false)] private Color _dialogColour;
   [SerializeField] [ColorUsage(false)] private Color _actionColour;


   private bool _isComplete;

   private TutorialUI _tutorialUI;

   public void Init(TutorialUI tutorialUI)
   {
      _tutorialUI = tutorialUI;
   }

   // Start is called before the first frame update
   void Start()
   {
      _panelTransform = _panelImage.transform as RectTransform;
      // Gives this panel its own material copy, so the colour tween in SetActionMode does not
      // change other graphics using the same asset.
      _panelImage.material = Instantiate(_panelImage.material);
      _continueIcon.DOScale(0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);
   }

   public void SetText(string text, float transitionDuration = 0.6f)
   {
      // The font is taken from the current language on every call, so a language change applies on
      // the next text.
      _tutorialText.font = _localisation.m_currentLanguage.m_font;

      // Half the duration fades out, then the text is swapped and fades back in; with the default
      // 0.6 s that is 0.3 s each way.
      _tutorialText.DOFade(0, transitionDuration / 2).OnComplete(() =>
      {
         _tutorialText.text = text;
         _tutorialText.DOFade(1, transitionDuration / 2);
      });
   }
   
   public void SetActionMode(bool actionMode)
   {
      _panelImage.material.DOColor(actionMode ? _actionColour : _dialogColour, 1f);
   }

   public IEnumerator RunBlockingRoutine()
   {
      _blockerPanel.SetActive(true);
      _clickPanel.SetActive(true);
      _continueIcon.DOPlay();
      // The completion flag is reset only after 0.7 s, so a CompleteDialog arriving before then is
      // discarded.
      yield return new WaitForSeconds(0.7f);
      _isComplete = false;
      while (!_isComplete)
         yield return null;
      _continueIcon.DOPause();
      _clickPanel.SetActive(false);
      _blockerPanel.SetActive(false);
   }

   public void CompleteDialog()
   {
      _isComplete = true;
   }

   public void MoveDialog(float yPosPercent)
   {
      // Anchors and pivot move to the same vertical fraction, so the panel sits at that height of
      // its parent: 0 at the bottom, 1 at the top.
      _panelTransform.DOAnchorMin(new Vector2(0, yPosPercent), 0.5f).SetEase(Ease.OutQuad);
      _panelTransform.DOAnchorMax(new Vector2(1, yPosPercent), 0.5f).SetEase(Ease.OutQuad);
      _panelTransform.DOPivotY(yPosPercent, 0.5f).SetEase(Ease.OutQuad);
   }

   public void ShowDialog(float duration = 1f)
   {
      gameObject.SetActive(true);
      _panelTransform.transform.DOKill();
      _panelTransform.DOAnchorPosY(0, duration).SetEase(Ease.InOutBack);
   }
   public void HideDialog(float duration = 0.5f)
   {
      _panelTransform.transform.DOKill();
      // Sends the panel to the top before raising it 300 units; the object is deactivated when the
      // raise finishes.
      MoveDialog(1f);
      _panelTransform.DOAnchorPosY(300, duration).SetEase(Ease.InOutBack).OnComplete(()=>
      {
         gameObject.SetActive(false);
      });
   }

   /// <summary>
   /// Needs Init to have been called first, since it uses the stored TutorialUI.
   /// </summary>
   public void QuitTutorial()
   {
      _tutorialUI.PauseGame();
   }
}

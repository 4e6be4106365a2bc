/*
 * Fills a TextMeshPro text with the localised string for its key and the current language's font
 * once the localisation service is ready, then asks a parent banner, if there is one, to refresh.
 * Start and OnEnable both run Init, and the initRun flag makes every run after the first
 * successful update exit at once.
 */
using System.Collections;
using DalviTec;
using UnityEngine;
using Zenject;

public class TextLocalizer : MonoBehaviour
{
	[SerializeField]
	[HideInInspector]
	protected string key;

	[SerializeField]
	protected string numberWildCardReplacement;

	[Inject]
	private LocalisationService _localisation;

	private TMPro.TMP_Text _myText;

	private UIBanner _parentBanner;

	private Coroutine _runningUpdate;

	private bool initRun;

	private void Awake()
	{
		_myText = GetComponent<TMPro.TMP_Text>();
		_parentBanner = GetComponentInParent<UIBanner>();
	}

	private IEnumerator Start()
	{
		yield return Init();
	}

	/// <summary>
	/// Starts Init on each enable unless one was already started since the last disable; Init
	/// itself exits once the text has been set.
	/// </summary>
	private void OnEnable()
	{
		if (_runningUpdate != null)
		{
			return;
		}
		_runningUpdate = StartCoroutine(Init());
	}

	private void OnDisable()
	{
		_runningUpdate = null;
	}

	private IEnumerator Init()
	{
		if (initRun)
		{
			yield break;
		}
		yield return _localisation.Ready;
		UpdateText();
	}

	public void UpdateText()
	{
		if (_localisation == null)
		{
			return;
		}
		if (_myText == null)
		{
			return;
		}
		if (_localisation.m_currentLanguage == null)
		{
			return;
		}
		if (_localisation.m_currentLanguage.m_font == null)
		{
			return;
		}
		_myText.font = _localisation.m_currentLanguage.m_font;
		// Each "{n}" is replaced with the serialized number text, so "Collect {n} cats" with "3"
		// becomes "Collect 3 cats"; a null replacement removes the placeholder.
		_myText.text = _localisation.GetText(key).Replace("{n}", numberWildCardReplacement);
		if (_parentBanner != null)
		{
			_parentBanner.UpdateText(sameFrame: false);
		}
		// Set only after a full update, so a run that returned early at a null check lets the next
		// Init try again.
		initRun = true;
	}

	public void SetKey(string key)
	{
		this.key = key;
		UpdateText();
	}

	public string GetKey()
	{
		return key;
	}
}

/*
 * Runs a generic dialog as a coroutine that game messages end. RunDialog shows the dialog object
 * and waits while _active is set. HandleMessage clears that flag on a CloseMsg or CancelMsg and
 * stores a DialogResult. After hiding the dialog, the routine yields that result as its last
 * value, so callers read it from the enumerator's final Current.
 */
using CatGame.Scripts.Logic;
using Shared.Scripts.Services.pribevex.Requests;
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;

public class DialogRoot : MonoBehaviour, IGameMessageHandler
{
    [SerializeField, Required] private GameObject _dialog;

    public enum Result {
        Closed,
        Cancelled
    }

    public class CloseMsg : IGameMessage {
        public object Value;
    }

    public class CancelMsg : IGameMessage
    {
    }

    public class DialogResult {
        public Result Result;
        public object Value;
    }

    DialogResult _result;
    bool _active;

    void Start() {
        _dialog.SetActive(false);
    }

    public IEnumerator RunDialog() {
        Debug.Log("Starting dialog");
        _result = new DialogResult();
        _active = true;
        _dialog.SetActive(true);
        while(_active) {
            yield return null;
        }
        _dialog.SetActive(false);
        yield return _result;
    }

    /// <summary>
    /// Returns true only for the two dialog message types and false for any other; a matching
    /// message that arrives outside RunDialog still replaces _result.
    /// </summary>
    public bool HandleMessage(IGameMessage msg) {
        Debug.Log("Got a message: "+msg);
        switch(msg) {
            case CloseMsg closeMsg: {
                _result = new DialogResult {
                    Value = closeMsg.Value,
                    Result = Result.Closed,
                };
                _active = false;
                return true;
            }

            case CancelMsg cancelMsg: {
                // A cancel result carries no Value, so callers see null there.
                _result = new DialogResult {
                    Result = Result.Cancelled,
                };
                _active = false;
                return true;
            }

            default: {
                return false;
            }
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Shared.Scripts.Services.pribevex;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Copies remote values onto the public fields of TSettingsClass by RemotePrefix plus field
/// name. Only bool, int,
/// float and string fields are updated.
/// </summary>
public class RemoteConfigService<TSettingsClass> : AsyncService, IApplicationSuspendHandler
{
    [Zenject.Inject]
    protected NBSConfigService _configService;

    private TSettingsClass settings;

    protected override IEnumerator LoadRoutine()
    {
        HandleRemoteUpdate();
        _configService.ConfigReceived += HandleRemoteUpdate;
        yield return null;
    }
    
    void HandleRemoteUpdate()
    {
        if(CatGameGlobalSettings.RemoteSettingsLogs) Debug.Log("Received remote settings");

        //enumerate the settings ourselves
        var fields = typeof(TSettingsClass).GetFields();
        foreach(var field in fields) {
            if(field.IsInitOnly) continue;
            object updatedKeyValue = null;
            // The settings classes hold static fields, read and set here with the null settings
            // target; an instance field of a reference-type TSettingsClass would throw.
            var originalValue = field.GetValue(settings);

            var fieldKey = typeof(TSettingsClass).GetField("RemotePrefix").GetValue(settings) + field.Name;

            if(field.FieldType == typeof(bool)) { //native boolean
                // The current value is the default, so a key missing from the remote config leaves
                // the field as it is.
                updatedKeyValue = _configService.GetBool(fieldKey, (bool) originalValue);
            } else if(field.FieldType == typeof(int)) { //native int
                updatedKeyValue = _configService.GetInt(fieldKey, (int) originalValue);
            } else if(field.FieldType == typeof(float)) { //native float
                updatedKeyValue = _configService.GetFloat(fieldKey, (float) originalValue);
            } else if(field.FieldType == typeof(string)) { //native string
                // A string field that is null and has no remote key gives null, and the field is
                // then left untouched.
                updatedKeyValue = _configService.GetString(fieldKey, (string) originalValue);
            }

            if(updatedKeyValue != null) { //have new value, set it
                field.SetValue(settings, updatedKeyValue);
            }
        }
    }
    
    public void OnSuspend()
    {
    }

    public void OnResume()
    {
        // Asks for fresh values when the app resumes, so values changed remotely while it was in
        // the background are picked up.
        RemoteSettings.ForceUpdate(); //trigger remote settings to update on resume
    }
}

/*
 * Gives each install a persistent random user id, created on first load and stored in PlayerPrefs
 * under UserID.
 */
using System.Collections;
using UnityEngine;

public class UserService : AsyncService
{
    public string UserId { get; private set; }

    private static string GenerateId()
    {
        const string alphabet = "acmnpsdfghkqweruxzv23457";

        string id = string.Empty;
        for(int i = 0; i < 12; i++) {
            // Random.Range with int bounds excludes the upper one, so indices run from 0 to 23
            // over the 24-character alphabet.
            id += alphabet[Random.Range(0, alphabet.Length)];
        }

        return id;
    }

    protected override IEnumerator LoadRoutine()
    {
        UserId = PlayerPrefs.GetString("UserID", string.Empty);
        if(UserId == string.Empty) {
            UserId = GenerateId();
            PlayerPrefs.SetString("UserID", UserId);
        }

        yield return null;
    }
}

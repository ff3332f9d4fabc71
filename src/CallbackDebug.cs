/*
 * Logs each Awake, OnEnable, OnDisable and OnDestroy call along with the GameObject's name, in
 * edit mode as well as play mode, so lifecycle order can be traced in the console.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CallbackDebug : MonoBehaviour
{
    private void Awake()
    {
        LogACallback("Awake");
    }
    private void OnEnable()
    {
        LogACallback("OnEnable");
    }
    private void OnDisable()
    {
        LogACallback("OnDisable");
    }
    private void OnDestroy()
    {
        LogACallback("OnDestroy");
    }


    private void LogACallback(string theTag)
    {
        Debug.Log("CallbackDebug " + theTag + ":" + gameObject.name);
    }
}

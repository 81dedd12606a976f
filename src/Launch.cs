/*
 * Unity entry component that sets up the app and forwards each lifecycle callback to AppFacade. It
 * keeps the screen awake, targets 60 frames per second and survives scene loads. It calls Init in
 * Awake, OnStart with itself in Start, and the per-frame hooks after that. It also listens to
 * Unity's log stream and sends errors, exceptions and asserts to the Android layer.
 */
using UnityEngine;
using System;

public class Launch : MonoBehaviour 
{
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        GameObject.DontDestroyOnLoad(this.gameObject);
        // Subscribed before AppFacade.Init, so errors raised during init are captured too.
        Application.logMessageReceived += CaptureLog;
        AppFacade.Instance.Init();
    }

    // Use this for initialization
    void Start ()
    {
        AppFacade.Instance.OnStart(this.gameObject, this);
    }

    // Update is called once per frame
    void Update ()
    {
        AppFacade.Instance.OnUpdate();
    }

    void FixedUpdate()
    {
        AppFacade.Instance.OnFixedUpdate();
    }

    void LateUpdate()
    {
        AppFacade.Instance.OnLateUpdate();
    }

    void OnDestroy()
    {
        AppFacade.Instance.OnDestroy();
    }

    void OnApplicationFocus(bool focus)
    {

    }

    void OnApplicationPause(bool pause)
    {

    }

    void OnApplicationQuit()
    {

    }

    #region unity错误的日志上传逻辑
    void CaptureLog(string condition, string stacktrace, LogType type)
    {
        switch(type)
        {
            case LogType.Error:
            case LogType.Exception:
            case LogType.Assert: //异常上传Android
                // Commas become spaces in both parts before sending; for example, "a,b" is sent as
                // "a b".
                condition = condition.Replace(',', ' ');
                stacktrace = stacktrace.Replace(',', ' ');
                AndroidManager.ThrowException("condition:" + condition + " stacktrace:" + stacktrace);
                break;
            case LogType.Warning:
                break;
            default:
                break;
        }
    }
    #endregion
}

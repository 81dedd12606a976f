/*
 * Holds app-wide state as a lazily created singleton. Its constructor creates the core managers
 * and subscribes to global events. OnStart wires up the camera, the audio and the Launch
 * component, then enters loading. SwitchState moves between loading and gameplay and uses the
 * IsLoading and IsInGame flags to ignore repeat requests. Coroutines run on the Launch component,
 * so OnStart must come before any of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppFacade
{
    private static AppFacade m_Instance;

    public static AppFacade Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new AppFacade();
            }

            return m_Instance;
        }
    }

    private GameObject m_LaunchObj;
    private Launch m_Launch;

    private bool m_IsLoading;
    public bool IsLoading
    {
        get { return m_IsLoading; }
        set { m_IsLoading = value; }
    }

    private bool m_IsLoadingEnd;
    public bool IsLoadingEnd
    {
        get { return m_IsLoadingEnd; }
        set { m_IsLoadingEnd = value; }
    }

    private bool m_IsInGame;
    public bool IsInGame
    {
        get { return m_IsInGame; }
        set { m_IsInGame = value; }
    }

    private LoadingState m_LoadingState;
    private StartGameState m_StartGameState;

    private AppFacade()
    {
        // The created objects are not stored here; several of these types are reached below
        // through their static Instance properties.
        new User();
        new ResourceManager();
        new LevelManager();
        new BlockerManager();
        new FSManager();
        new FallingManager();
        new MatchTipsManager();
        new CameraManager();
        new ResourcePool();
        new AudioManager();
        new EffectFactory();

        // Listeners are registered by method name, so renaming OnGameStatusFailure, OnShowLoading
        // or OnLoadNextLevel without changing these strings breaks the wiring.
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_GameStatusFailure,
            this, "OnGameStatusFailure");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnShowLoading, this, "OnShowLoading");
        EventDispatcher.AddListener(GlobalEventsName.Events_Receive_OnLoadNextLevel, this, "OnLoadNextLevel");
    }

    ~AppFacade()
    {
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_GameStatusFailure, 
            this, "OnGameStatusFailure");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnShowLoading, this, "OnShowLoading");
        EventDispatcher.RemoveListener(GlobalEventsName.Events_Receive_OnLoadNextLevel, this, "OnLoadNextLevel");
    }

    public void Init()
    {
    }

    public void OnStart(GameObject obj, Launch launch)
    {
        m_LaunchObj = obj;
        m_Launch = launch;
        m_IsLoading = false;
        m_IsLoadingEnd = false;
        m_IsInGame = false;
        // Needs a scene object named 2DCamera that has a Camera component, and an AudioRoot/Sound
        // child with at least two AudioSource components; sources[0] and sources[1] follow the
        // component order on that object.
        GameObject camera = GameObject.Find("2DCamera");
        CameraManager.Instance.Attach(camera.GetComponent<Camera>());
        AudioSource[] sources = obj.transform.Find("AudioRoot").transform.Find("Sound")
            .GetComponents<AudioSource>();
        AudioManager.Instance.Init(sources[0], sources[1]);
        AndroidManager.InitFinished();
        
        SwitchState(ENState.enLoading);
    }

    public void OnUpdate()
    {
        LevelManager.Instance.OnUpdate();
    }

    public void OnFixedUpdate()
    {
        LevelManager.Instance.OnFixedUpdate();
    }

    public void OnLateUpdate()
    {
    }

    public void OnDestroy()
    {
    }

    public void SwitchState(ENState state)
    {
        switch (state)
        {
            case ENState.enLoading:
                // m_IsLoading blocks re-entry. Here it is cleared only by OnGameStatusFailure, and
                // after that a new request calls OnEnter again on the same LoadingState.
                if (m_IsLoading == false)
                {
                    if (m_LoadingState == null)
                        m_LoadingState = new LoadingState();
                    m_IsLoading = true;
                    m_LoadingState.OnEnter();
                }

                break;
            case ENState.enGamePlay:
                if (m_IsInGame == false)
                {
                    // The first gameplay entry builds the state and calls OnEnter, and every later
                    // entry calls OnReenter on it. m_IsInGame has to be reset through IsInGame
                    // before another entry takes effect.
                    if (m_StartGameState == null)
                    {
                        m_StartGameState = new StartGameState();
                        m_StartGameState.OnEnter();
                    }
                    else
                    {
                        m_StartGameState.OnReenter();
                    }

                    m_IsInGame = true;
                }

                break;
        }
    }

    public Coroutine StartCoroutine(IEnumerator enumerator)
    {
        return m_Launch.StartCoroutine(enumerator);
    }

    public void OnGameStatusFailure()
    {
        // This only acts while loading hasn't ended. Clearing m_IsLoading lets OnShowLoading start
        // loading again, and StopAllCoroutines also cancels anything started through
        // StartCoroutine here.
        if (!m_IsLoadingEnd)
        {
            m_IsLoading = false;
            m_Launch.StopAllCoroutines();
        }
    }

    public void OnShowLoading()
    {
        if (!m_IsLoadingEnd)
        {
            SwitchState(ENState.enLoading);
        }
    }
    
    public void OnLoadNextLevel()
    {
        if (!m_IsInGame)
        {
            GameObject obj = ResourcePool.Instance.Pop(GlobalResPath.FlyCoinPath);
            FlyCoins flyAnim = obj.GetComponent<FlyCoins>();
            obj.SetActive(true);
            obj.transform.position = LevelManager.Instance.FlyCoinStart;
            // The coin flight and the 1.2 s wait run side by side; FlyCoins pushes its object back
            // to the pool by itself.
            flyAnim.InitAnimation(7, LevelManager.Instance.FlyCoinEnd);
            StartCoroutine(WaitNext());
        }
    }

    private IEnumerator WaitNext()
    {
        yield return new WaitForSeconds(1.2f);
        SwitchState(ENState.enGamePlay);
    }
}

/*
 * Keeps one scene-persistent InvokePump and pumps it every frame, so delegates queued through the
 * static Call methods run during Update; calls made before the first Awake are dropped.
 */
using System;
using UnityEngine;

public class MainThread : MonoBehaviour
{
    public static MainThread Instance;

    void Awake()
    {
        if (MainThread.Instance != null)
        {
            Debug.LogWarning("Multiple MainThread InvokePumps were added to the scene.");
            // Only the duplicate component is removed; its GameObject stays.
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(gameObject);

        Pump = new InvokePump();
        Instance = this;
    }

    public static InvokePump Pump { get; private set; }

    public static void Call(Action<object> func, object obj)
    {
        if(Pump != null)
            Pump.BeginInvoke(() => func(obj));
    }

    public static void Call(Action func)
    {
        if (Pump != null)
            Pump.BeginInvoke(func);
    }

    void Update()
    {
        if (Pump != null)
            Pump.Update();
    }
}

// Stand-in for the iOS native iCloud plug-in: key-value data kept in memory, answered on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iCloudManager : MonoBehaviour
{
    public static event Action<ISN_Result> OnCloundInitAction;
    public static event Action<iCloudData> OnCloudDataReceivedAction;

    /// <summary>
    /// Values live only in this static dictionary for the life of the process, whereas the iCloud
    /// key-value store keeps them across launches.
    /// </summary>
    private static readonly Dictionary<string, byte[]> _data = new Dictionary<string, byte[]>();
    private static iCloudManager _instance;

    public static iCloudManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject host = new GameObject("iCloudManager");
                _instance = host.AddComponent<iCloudManager>();
                DontDestroyOnLoad(host);
            }
            return _instance;
        }
    }

    public void init()
    {
        StartCoroutine(NextFrame(() => OnCloundInitAction?.Invoke(new ISN_Result(true))));
    }

    public void setData(string key, byte[] data)
    {
        _data[key] = data;
    }

    public void requestDataForKey(string key)
    {
        StartCoroutine(NextFrame(() =>
        {
            byte[] bytes;
            _data.TryGetValue(key, out bytes);
            OnCloudDataReceivedAction?.Invoke(new iCloudData(key, bytes));
        }));
    }

    private static IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }
}

public class ISN_Result
{
    public ISN_Result(bool succeeded) { IsSucceeded = succeeded; }

    public bool IsSucceeded { get; private set; }
}

public class iCloudData
{
    public iCloudData(string key, byte[] bytes) { this.key = key; bytesValue = bytes; }

    public string key { get; private set; }
    public byte[] bytesValue { get; private set; }
    public bool IsEmpty { get { return bytesValue == null || bytesValue.Length == 0; } }
}

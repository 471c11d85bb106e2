/*
 * Polls a URL at a fixed interval and keeps a flag that IsNetConnected returns. Start launches a
 * coroutine that loops for the component's lifetime. Each pass sends a GET, sets the flag from
 * whether any bytes arrived, then waits checkPeriod seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class TestConnection : MonoBehaviour
{
    [SerializeField] string url = "http://google.com";
    [SerializeField] float checkPeriod = 5f;

    /// <summary>
    /// Starts true, so IsNetConnected reports connected until the first request finishes.
    /// </summary>
    bool isConnected = true;
    void Start()
    {
        AndroidModel.AdInjectLog("xxz   TestConnection::Start");
        StartCoroutine(PingUpdate());
    }
    IEnumerator PingUpdate()
    {
        AndroidModel.AdInjectLog("xxz   TestConnection::PingUpdate");
        while (true)
        {
            var www = UnityWebRequest.Get(url);

            yield return www.SendWebRequest();

            // Only the byte count matters: a failed request with 0 bytes counts as disconnected,
            // while an error page with a body counts as connected.
            if (www.isDone && www.downloadedBytes > 0)
            {
                isConnected = true;
            }
            if (www.isDone && www.downloadedBytes == 0)
            {
                isConnected = false;
            }

            yield return new WaitForSeconds(checkPeriod);
        }
    }
    public bool IsNetConnected()
    {
        AndroidModel.AdInjectLog("xxz   TestConnection::IsNetConnected");
        return isConnected;
    }
    public TestConnection()
    {
        AndroidModel.AdInjectLog("xxz   TestConnection::.ctor");
    }
}

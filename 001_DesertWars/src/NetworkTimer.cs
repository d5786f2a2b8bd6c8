/*
 * Keeps a room-wide clock. At each sync it records Photon's server time together with Unity's
 * fixed time, then reports server time plus local seconds elapsed since that sync. It resyncs on
 * room join, on the first read after leaving a room, and when drift exceeds one second.
 */
using System;
using System.Diagnostics;
using UnityEngine;


public class NetworkTimer : MonoBehaviour
{
    private bool syncDone = false;

    private double syncTimestampServer;
    private double syncTimestampFixedTime;
    
    private double timeFromLastSync
    {
        get
        {
            // For example, after a sync at server time 100.0 with fixedTime 20.0, a read at
            // Time.time 23.5 makes time return 103.5.
            return Time.time - syncTimestampFixedTime;
        }
    }

    public double time
    {
        get
        {
            if (!syncDone) SyncTimer();
            
            //Эти два времени сравнимы - прошедшее время с фиксированного прошлого мометна 
            return syncTimestampServer + timeFromLastSync;
        }
    }

    private void OnJoinedRoom()
    {
        SyncTimer();
    }
    private void OnLeftRoom()
    {
        syncDone = false;
    }

    private void SyncTimer()
    {
        syncDone = true;

        if (!PhotonNetwork.connected) UnityEngine.Debug.LogWarning("error while sync network time");

        syncTimestampServer = PhotonNetwork.time;
        syncTimestampFixedTime = Time.fixedTime;
    }

    private void FixedUpdate()
    {
        if (PhotonNetwork.connected && Math.Abs(time - PhotonNetwork.time) > 1)
        {
            SyncTimer();
        }
    }
    
}

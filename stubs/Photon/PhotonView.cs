// Stand-in for Photon PUN's PhotonView, RPCs, PhotonStream and Photon.MonoBehaviour: RPCs run here by
// [PunRPC] method name; nobody else is on the service, so what targets others reaches no one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public PhotonMessageInfo(PhotonPlayer sender, double timestamp) { this.sender = sender; this.timestamp = timestamp; }
}

// Written by the owner's OnPhotonSerializeView, read by the others'. PUN serializes nothing while a
// client is alone in its room, so here no stream is ever sent.
public class PhotonStream
{
    readonly List<object> data = new List<object>();
    int read;

    public bool isWriting { get; private set; }

    public void Serialize(ref Vector3 v) { if (isWriting) data.Add(v); else v = (Vector3)data[read++]; }
    public void Serialize(ref Quaternion q) { if (isWriting) data.Add(q); else q = (Quaternion)data[read++]; }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public PhotonPlayer owner;   // null for a scene view: the master client controls it
    internal int instantiationId;

    public bool isMine { get { return owner != null ? owner.isLocal : PhotonNetwork.isMasterClient; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        if (parameters == null) parameters = new object[] { null };
        switch (target)
        {
            case PhotonTargets.All:
            case PhotonTargets.AllBuffered:
                Execute(methodName, parameters);
                break;
            case PhotonTargets.MasterClient:
                if (PhotonNetwork.isMasterClient) Execute(methodName, parameters);
                break;
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                PhotonNetwork.Later(() => { if (this != null && PhotonNetwork.inRoom) Execute(methodName, parameters); });
                break;
        }
    }

    // Calls the [PunRPC] method of that name on this view's object, as PUN does on receipt.
    void Execute(string methodName, object[] args)
    {
        bool found = false;
        foreach (var b in GetComponents<UnityEngine.MonoBehaviour>())
            for (var t = b.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
                    var ps = m.GetParameters();
                    var a = args;
                    if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                        a = args.Concat(new object[] { new PhotonMessageInfo(PhotonNetwork.player, Time.time) }).ToArray();
                    if (ps.Length != a.Length) continue;
                    found = true;
                    try { m.Invoke(b, a); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
        if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property!");
    }
}

namespace Photon
{
    // A MonoBehaviour with the PhotonView of its object.
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

// Stand-in for PUN classic's PunRPC attribute: marks the methods that PhotonView.RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

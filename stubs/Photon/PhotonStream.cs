// Stand-in for PUN classic's PhotonStream: the values a PhotonView's observed components write or read, in order.
// Nothing calls OnPhotonSerializeView here (see PhotonNetwork), so no stream is made on this machine alone.
using System.Collections.Generic;

public class PhotonStream
{
	private readonly bool _write;
	private readonly Queue<object> _values = new Queue<object>();

	internal PhotonStream(bool write)
	{
		_write = write;
	}

	public bool isWriting
	{
		get { return _write; }
	}

	public bool isReading
	{
		get { return !_write; }
	}

	public void SendNext(object obj)
	{
		if (!_write)
		{
			UnityEngine.Debug.LogError("Error: you cannot write/send to this stream as you are reading from it.");
			return;
		}
		_values.Enqueue(obj);
	}

	public object ReceiveNext()
	{
		if (_write)
		{
			UnityEngine.Debug.LogError("Error: you cannot read this stream that you are writing!");
			return null;
		}
		return _values.Count > 0 ? _values.Dequeue() : null;
	}
}

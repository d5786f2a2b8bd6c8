/*
 * Sends requests to the back end one at a time, as Unity coroutines run by the UpdateProvider.
 * SendRequest queues a Send coroutine and starts SendAll if no drain is running. SendAll finishes
 * each queued coroutine before it starts the next, so answers arrive in call order. Send posts the
 * serialized request, polls the task each frame, then calls the timeout, error or completion
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using DraviBex.UniversalSerializer;
using DraviBex.Utils;
using UnityEngine;

namespace DraviBex.ServerClientUtils {
	/// <summary>
	/// Sends the client's requests to the back end one after another and calls back on the game's
	/// thread with the answer.
	/// </summary>
	public class RequestQueue {
		/// <summary>
		/// All queues share this client. A post that runs past ten seconds is cancelled, and Send
		/// reports that through onTimeout.
		/// </summary>
		private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly string _serverUrl;
		private readonly UpdateProvider _updateProvider;
		private readonly Queue<IEnumerator> _requests = new Queue<IEnumerator>();
		private bool _isSending;

		public RequestQueue(string serverUrl, long playerId, UpdateProvider updateProvider) {
			_serverUrl = serverUrl;
			PlayerId = playerId;
			_updateProvider = updateProvider;
		}

		public long PlayerId { get; private set; }

		public void SendRequest(string method, S.Request request, Action<S.Response, S.DataCollection> onComplete, Action<string> onError, Action onTimeout) {
			_requests.Enqueue(Send(method, request, onComplete, onError, onTimeout));
			// _isSending stays true while SendAll drains the queue, so a request added meanwhile
			// is taken by the running loop instead of a second one.
			if (!_isSending)
				_updateProvider.StartCoroutine(SendAll());
		}

		private IEnumerator SendAll() {
			_isSending = true;
			while (_requests.Count > 0)
				yield return _updateProvider.StartCoroutine(_requests.Dequeue());
			_isSending = false;
		}

		private IEnumerator Send(string method, S.Request request, Action<S.Response, S.DataCollection> onComplete, Action<string> onError, Action onTimeout) {
			// The player id goes in the query, e.g. serverUrl + "Commands?playerId=42".
			var post = Http.PostAsync(_serverUrl + method + "?playerId=" + PlayerId, new ByteArrayContent(Serializer.Serialize(request)));
			yield return new WaitWhile(() => !post.IsCompleted);
			if (post.IsCanceled) {
				if (onTimeout != null)
					onTimeout();
				yield break;
			}
			if (post.IsFaulted || !post.Result.IsSuccessStatusCode) {
				// A faulted post reports its innermost exception's message. A non-success answer
				// reports the status code's name, e.g. NotFound.
				var error = post.IsFaulted ? post.Exception.GetBaseException().Message : post.Result.StatusCode.ToString();
				Debug.LogWarning("Request " + method + " failed: " + error);
				if (onError != null)
					onError(error);
				yield break;
			}
			var read = post.Result.Content.ReadAsByteArrayAsync();
			yield return new WaitWhile(() => !read.IsCompleted);
			var response = Serializer.Deserialize<S.Response>(read.Result);
			if (onComplete != null)
				onComplete(response, response.DataCollection);
		}
	}
}

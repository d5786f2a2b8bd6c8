// Stand-in for the game's back end that the client's RequestQueue talks to: an HTTP server on this
// machine only that takes the client's requests (MessagePack S.Request, one method per path) and
// answers them; it keeps what the players sent (commands, feedback) and the promo codes they used,
// until a player's data is deleted. Its promo codes are read from promocodes.json beside it. The
// game's frames on this machine run faster than the clock: while a request of the game's is on its
// way, each frame leaves the network a moment, as frames of a real player do.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using DraviBex.UniversalSerializer;
using Newtonsoft.Json;
using UnityEngine;

namespace Servers
{
	public class BackEndServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly Dictionary<string, Func<long, S.Request, S.DataCollection>> _methods;
		private readonly Thread _thread;
		private readonly IDisposable _requestWatch;
		// The game's HTTP requests (the only ones the game makes) sent and not yet answered.
		private int _requestsOnTheirWay;

		/// <summary>
		/// Milliseconds a frame leaves the network while a request is on its way.
		/// </summary>
		private const int FrameMilliseconds = 2;

		/// <summary>
		/// Every command batch the players sent, in order, by player id.
		/// </summary>
		public readonly Dictionary<long, List<S.CommandContainer>> ReceivedCommands = new Dictionary<long, List<S.CommandContainer>>();

		/// <summary>
		/// Every feedback the players sent, in order, by player id.
		/// </summary>
		public readonly Dictionary<long, List<S.SendFeedback>> ReceivedFeedback = new Dictionary<long, List<S.SendFeedback>>();

		/// <summary>
		/// A promo code of the game: the bonus it gives (a function of the promo module and its
		/// parameter) and how many players may use it.
		/// </summary>
		public class PromoCode
		{
			public string Code;
			public string Function;
			public string Parameter;
			public int Limit;
		}

		private readonly Dictionary<string, PromoCode> _promoCodes = new Dictionary<string, PromoCode>(StringComparer.OrdinalIgnoreCase);
		// How many players used each code, and the codes each player used.
		private readonly Dictionary<string, int> _promoUses = new Dictionary<string, int>();
		private readonly Dictionary<long, HashSet<string>> _usedPromoCodes = new Dictionary<long, HashSet<string>>();

		public BackEndServer(string url)
		{
			if (!new Uri(url).IsLoopback)
				throw new ArgumentException("The back end's stand-in listens on this machine only: " + url);
			_methods = new Dictionary<string, Func<long, S.Request, S.DataCollection>>
			{
				{ "Commands", ReceiveCommands },
				{ "Promo", UsePromo },
				{ "Feedback", ReceiveFeedback },
				{ "DeleteUser", DeleteUser },
			};
			var promoCodes = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "promocodes.json"));
			foreach (var promoCode in JsonConvert.DeserializeObject<List<PromoCode>>(promoCodes))
				_promoCodes[promoCode.Code] = promoCode;
			_listener.Prefixes.Add(url);
			_listener.Start();
			_thread = new Thread(Serve) { IsBackground = true, Name = "BackEndServer" };
			_thread.Start();
			// .NET's HTTP client reports each request it sends, and its answer.
			_requestWatch = DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnHttpEvent));
			}));
			HeadlessPlayer.OnFrame += Pace;
		}

		private void OnHttpEvent(KeyValuePair<string, object> e)
		{
			if (e.Key == "System.Net.Http.Request")
				Interlocked.Increment(ref _requestsOnTheirWay);
			else if (e.Key == "System.Net.Http.Response")
				Interlocked.Decrement(ref _requestsOnTheirWay);
		}

		private void Pace()
		{
			if (Volatile.Read(ref _requestsOnTheirWay) > 0)
				Thread.Sleep(FrameMilliseconds);
		}

		private class Observer<T> : IObserver<T>
		{
			private readonly Action<T> _onNext;

			public Observer(Action<T> onNext)
			{
				_onNext = onNext;
			}

			public void OnNext(T value)
			{
				_onNext(value);
			}

			public void OnError(Exception error)
			{
			}

			public void OnCompleted()
			{
			}
		}

		private void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException)
				{
					// Closed while answering: the client has gone, or the server is stopping.
					if (!_listener.IsListening)
						return;
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			using (var response = context.Response)
			{
				Func<long, S.Request, S.DataCollection> method;
				if (!_methods.TryGetValue(context.Request.Url.AbsolutePath.Trim('/'), out method))
				{
					response.StatusCode = 404;
					return;
				}
				var body = new MemoryStream();
				context.Request.InputStream.CopyTo(body);
				var request = Serializer.Deserialize<S.Request>(body.ToArray());
				var playerId = long.Parse(context.Request.QueryString["playerId"] ?? "0");
				S.DataCollection data;
				lock (_methods)
					data = method(playerId, request);
				var answer = Serializer.Serialize(new S.Response { DataCollection = data });
				response.ContentType = "application/x-msgpack";
				response.OutputStream.Write(answer, 0, answer.Length);
			}
		}

		private S.DataCollection ReceiveCommands(long playerId, S.Request request)
		{
			List<S.CommandContainer> commands;
			if (!ReceivedCommands.TryGetValue(playerId, out commands))
				ReceivedCommands[playerId] = commands = new List<S.CommandContainer>();
			commands.AddRange(request.Commands);
			return null;
		}

		/// <summary>
		/// Checks the code the player entered: a code of the list, not used by the player yet, and
		/// used by fewer players than its limit is accepted, with the bonus it gives.
		/// </summary>
		private S.DataCollection UsePromo(long playerId, S.Request request)
		{
			var answer = new S.UsePromoResponse();
			PromoCode promoCode;
			HashSet<string> used;
			if (!_usedPromoCodes.TryGetValue(playerId, out used))
				_usedPromoCodes[playerId] = used = new HashSet<string>();
			int uses;
			if (!_promoCodes.TryGetValue(request.UsePromo.Promo.Trim(), out promoCode))
				answer.PromoResponseCode = S.PromoCodeResponseCode.WrongCode;
			else if (used.Contains(promoCode.Code))
				answer.PromoResponseCode = S.PromoCodeResponseCode.AlreadyUsed;
			else if (_promoUses.TryGetValue(promoCode.Code, out uses) && uses >= promoCode.Limit)
				answer.PromoResponseCode = S.PromoCodeResponseCode.LimitReached;
			else
			{
				used.Add(promoCode.Code);
				_promoUses[promoCode.Code] = uses + 1;
				answer.PromoResponseCode = S.PromoCodeResponseCode.Ok;
				answer.PromoCode = promoCode.Code;
				answer.Function = promoCode.Function;
				answer.Parameter = promoCode.Parameter;
			}
			return new S.DataCollection { Data = Serializer.Serialize(answer) };
		}

		private S.DataCollection ReceiveFeedback(long playerId, S.Request request)
		{
			List<S.SendFeedback> feedback;
			if (!ReceivedFeedback.TryGetValue(playerId, out feedback))
				ReceivedFeedback[playerId] = feedback = new List<S.SendFeedback>();
			feedback.Add(request.SendFeedback);
			return null;
		}

		/// <summary>
		/// Forgets what it holds of the player: their commands, feedback and promo codes used. A
		/// code's count of uses stays.
		/// </summary>
		private S.DataCollection DeleteUser(long playerId, S.Request request)
		{
			ReceivedCommands.Remove(playerId);
			ReceivedFeedback.Remove(playerId);
			_usedPromoCodes.Remove(playerId);
			return null;
		}

		public void Dispose()
		{
			HeadlessPlayer.OnFrame -= Pace;
			_requestWatch.Dispose();
			_listener.Close();
		}
	}
}

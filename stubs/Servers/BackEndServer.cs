// Stand-in for the game's back end that the client's RequestQueue talks to: an HTTP server on this
// machine only that takes the client's requests (MessagePack S.Request, one method per path) and
// answers them; it keeps nothing beyond what its answers need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using DraviBex.UniversalSerializer;

namespace Servers
{
	public class BackEndServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly Dictionary<string, Func<long, S.Request, S.DataCollection>> _methods;
		private readonly Thread _thread;

		/// <summary>
		/// Every command batch the players sent, in order, by player id.
		/// </summary>
		public readonly Dictionary<long, List<S.CommandContainer>> ReceivedCommands = new Dictionary<long, List<S.CommandContainer>>();

		public BackEndServer(string url)
		{
			if (!new Uri(url).IsLoopback)
				throw new ArgumentException("The back end's stand-in listens on this machine only: " + url);
			_methods = new Dictionary<string, Func<long, S.Request, S.DataCollection>>
			{
				{ "Commands", ReceiveCommands },
			};
			_listener.Prefixes.Add(url);
			_listener.Start();
			_thread = new Thread(Serve) { IsBackground = true, Name = "BackEndServer" };
			_thread.Start();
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

		public void Dispose()
		{
			_listener.Close();
		}
	}
}

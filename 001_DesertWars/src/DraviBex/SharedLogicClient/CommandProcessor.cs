using System;
using System.Collections.Generic;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.UniversalSerializer;
using MessagePack;
using UnityEngine;

namespace DraviBex.SharedLogicClient {
	/// <summary>
	/// Runs the player's commands on the client's SharedLogicCore, saves the profile after each one,
	/// and hands the commands to the back end while syncing is allowed.
	/// </summary>
	public class CommandProcessor {
		public const string ProfilePrefsKey = "UserProfile";

		private readonly SharedLogicCore _sharedLogic;
		private readonly SharedTime _sharedTime;
		private readonly RequestQueue _requestQueue;
		private readonly List<S.CommandContainer> _unsentCommands = new List<S.CommandContainer>();
		private bool _syncAllowed;

		public CommandProcessor(SharedLogicCore sharedLogic, SharedTime sharedTime, RequestQueue requestQueue) {
			_sharedLogic = sharedLogic;
			_sharedTime = sharedTime;
			_requestQueue = requestQueue;
		}

		/// <summary>
		/// Off while a battle runs; the commands of that time are handed on once it is on again.
		/// </summary>
		public bool SyncAllowed {
			get { return _syncAllowed; }
			set {
				_syncAllowed = value;
				Sync();
			}
		}

		public T Process<T>(int commandId, object command) {
			var container = new S.CommandContainer {
				CommandId = commandId,
				CommandData = MessagePackSerializer.NonGeneric.Serialize(command.GetType(), command, GeneratedFormatterResolver.Instance)
			};
			var result = _sharedLogic.ProcessCommand<T>(container, _sharedTime.Now);
			PlayerPrefs.SetString(ProfilePrefsKey, Convert.ToBase64String(Serializer.Serialize(_sharedLogic.UserProfile)));
			PlayerPrefs.Save();
			_unsentCommands.Add(container);
			Sync();
			return result;
		}

		private void Sync() {
			if (!_syncAllowed || _unsentCommands.Count == 0)
				return;
			_requestQueue.SendRequest("Commands", new S.Request { Commands = new List<S.CommandContainer>(_unsentCommands) }, null, null, null);
			_unsentCommands.Clear();
		}
	}
}

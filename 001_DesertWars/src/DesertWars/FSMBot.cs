using System;
using System.Collections.Generic;

namespace DesertWars {
	/// <summary>
	/// The bot's state machine: a table of transitions from a state on an event. An event with no
	/// transition from the current state is ignored. A respawn starts the bot over from any state,
	/// and the end countdown makes it choose a target again.
	/// </summary>
	public class FSMBot {
		public enum FsmState {
			Idle,
			CheckPickables,
			ChooseTarget,
			AttackTarget,
			CollectBarrel,
			Patrol,
			MoveCloserToPlayer
		}

		public enum FsmEvent {
			respawn,
			timeout,
			pickable_found,
			pickable_not_found,
			attack,
			collect,
			target_not_found,
			target_dead,
			too_far_from_real_player,
			target_reached,
			collected,
			on_damage
		}

		public FsmState state { get; private set; }

		/// <summary>
		/// Called with the new state after every transition.
		/// </summary>
		public event Action<FsmState> OnEnterState = s => { };

		private Dictionary<KeyValuePair<FsmState, FsmEvent>, FsmState> _transitions = new Dictionary<KeyValuePair<FsmState, FsmEvent>, FsmState>();

		public FSMBot() {
			foreach (FsmState s in Enum.GetValues(typeof(FsmState))) {
				MakeTransition(s, FsmEvent.respawn, FsmState.CheckPickables);
				if (s != FsmState.Idle) {
					MakeTransition(s, FsmEvent.timeout, FsmState.ChooseTarget);
				}
			}

			MakeTransition(FsmState.CheckPickables, FsmEvent.pickable_found, FsmState.ChooseTarget);
			MakeTransition(FsmState.CheckPickables, FsmEvent.pickable_not_found, FsmState.ChooseTarget);

			MakeTransition(FsmState.ChooseTarget, FsmEvent.attack, FsmState.AttackTarget);
			MakeTransition(FsmState.ChooseTarget, FsmEvent.collect, FsmState.CollectBarrel);
			MakeTransition(FsmState.ChooseTarget, FsmEvent.target_not_found, FsmState.Patrol);

			MakeTransition(FsmState.AttackTarget, FsmEvent.target_dead, FsmState.CheckPickables);
			MakeTransition(FsmState.AttackTarget, FsmEvent.too_far_from_real_player, FsmState.MoveCloserToPlayer);
			MakeTransition(FsmState.AttackTarget, FsmEvent.on_damage, FsmState.AttackTarget);

			MakeTransition(FsmState.CollectBarrel, FsmEvent.collected, FsmState.CheckPickables);
			MakeTransition(FsmState.CollectBarrel, FsmEvent.on_damage, FsmState.AttackTarget);

			MakeTransition(FsmState.Patrol, FsmEvent.target_reached, FsmState.CheckPickables);
			MakeTransition(FsmState.Patrol, FsmEvent.on_damage, FsmState.AttackTarget);

			MakeTransition(FsmState.MoveCloserToPlayer, FsmEvent.target_reached, FsmState.CheckPickables);
			MakeTransition(FsmState.MoveCloserToPlayer, FsmEvent.on_damage, FsmState.AttackTarget);
		}

		private void MakeTransition(FsmState from, FsmEvent evt, FsmState to) {
			_transitions[new KeyValuePair<FsmState, FsmEvent>(from, evt)] = to;
		}

		public void ProcessEvent(FsmEvent evt) {
			FsmState next;
			if (!_transitions.TryGetValue(new KeyValuePair<FsmState, FsmEvent>(state, evt), out next)) {
				return;
			}
			state = next;
			OnEnterState(next);
		}
	}
}

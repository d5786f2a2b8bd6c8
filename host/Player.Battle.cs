// The player's part in a battle: the mode the lobby would pick, the touch buttons held and let go,
// the triggers that the physics engine (which does nothing here) would report, a connection the
// network drops, and the battle's cars as the player sees them.
using System;
using System.Globalization;
using System.Linq;
using DesertWars;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

namespace Host
{
	public partial class Player
	{
		partial void DoInBattle(string[] words)
		{
			switch (words[0])
			{
				case "cars":
					PrintCars();
					return;
				case "mode":
					// The lobby's choice of mode, whose screen is missing.
					GameModePicker.GameMode = (GameMode)Enum.Parse(typeof(GameMode), words[1]);
					break;
				case "press":
				case "release":
					Press(words[1], words[0] == "press");
					break;
				case "trigger":
					Trigger(words[1], words[2]);
					break;
				case "ram":
					Ram(words[1], words[2]);
					break;
				case "gui":
					PressGuiButton(words[1], words.Length > 2 ? words[2] : string.Empty);
					break;
				case "drop":
					// The network drops the game's connection to the game server.
					PhotonNetwork.LoseConnection(DisconnectCause.DisconnectByClientTimeout);
					break;
			}
			HeadlessPlayer.Advance(SettleSeconds);
			_output.WriteLine("ok");
		}

		/// <summary>
		/// Holds down (or lets go) the touch button that the component's field holds, as a finger
		/// on the screen would: the axis it drives moves the car's input.
		/// </summary>
		private static void Press(string target, bool down)
		{
			var dot = target.LastIndexOf('.');
			var component = Find(target.Substring(0, dot));
			var field = component.GetType().GetField(target.Substring(dot + 1), Members);
			var button = field?.GetValue(component) as AxisTouchButton
				?? throw new ArgumentException(component.GetType().Name + " has no touch button " + target.Substring(dot + 1));
			if (!button.gameObject.activeInHierarchy)
				throw new InvalidOperationException(target + " is not shown");
			if (down)
				button.OnPointerDown(new PointerEventData());
			else
				button.OnPointerUp(new PointerEventData());
		}

		/// <summary>
		/// Presses the button (drawn by the component's OnGUI) whose label starts with that text, as
		/// a click on the game's debug controls would.
		/// </summary>
		private static void PressGuiButton(string target, string label)
		{
			var component = Find(target);
			GUILayout.Pressed = label;
			try
			{
				component.GetType().GetMethod("OnGUI", Members).Invoke(component, null);
				if (GUILayout.Pressed != null)
					throw new ArgumentException(target + " has no button " + label);
			}
			finally
			{
				GUILayout.Pressed = null;
			}
		}

		/// <summary>
		/// What the physics engine reports when the second object (a car: its hit box; "you": the
		/// player's car) enters the first one's trigger: OnTriggerEnter on the first object's
		/// components.
		/// </summary>
		private static void Trigger(string target, string other)
		{
			var receiver = Find(target);
			// "you": the player's own car.
			var entering = other == "you" ? CarScript.Player ?? throw new InvalidOperationException("you have no car") : Find(other);
			var car = entering.GetComponentInParent<CarScript>();
			var collider = car != null ? (Collider)car.damageable.hitBox : entering.GetComponent<Collider>();
			Report(receiver.gameObject, "OnTriggerEnter", collider);
		}

		/// <summary>
		/// What the physics engine reports when the first car ("you", or the unit that `cars`
		/// prints) drives head-on into the second at that speed (m/s): the first car's body moving
		/// at it for a physics step, its front sensor touching the other's hit box, then
		/// OnCollisionEnter on both cars, each told the other's body and velocity relative to its
		/// own. The crash stops the car.
		/// </summary>
		private static void Ram(string rammer, string rest)
		{
			var words = rest.Split(' ');
			var car = CarOf(rammer);
			var target = CarOf(words[0]);
			var speed = float.Parse(words[1], CultureInfo.InvariantCulture);
			var body = car.GetComponent<Rigidbody>();
			var direction = (target.transform.position - car.transform.position).normalized;
			body.velocity = direction * speed;
			HeadlessPlayer.Advance(2 * Time.fixedDeltaTime);

			var point = (car.transform.position + target.transform.position) / 2;
			Report(car.CollisionChecker.Front.gameObject, "OnTriggerStay", (Collider)target.damageable.hitBox);
			Report(car.gameObject, "OnCollisionEnter", new Collision(target.GetComponent<Rigidbody>(), -body.velocity, new ContactPoint(point, -direction)));
			Report(target.gameObject, "OnCollisionEnter", new Collision(body, body.velocity, new ContactPoint(point, direction)));
			body.velocity = Vector3.zero;
		}

		private static CarScript CarOf(string name)
		{
			if (name == "you")
				return CarScript.Player ?? throw new InvalidOperationException("you have no car");
			return CarScript.PlayersList.FirstOrDefault(c => c.UnitId == int.Parse(name, CultureInfo.InvariantCulture))
				?? throw new ArgumentException("no car of unit " + name);
		}

		/// <summary>
		/// Calls the physics callback on the object's own components, as the physics engine does.
		/// </summary>
		private static void Report(GameObject receiver, string callback, object argument)
		{
			foreach (var component in receiver.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == receiver))
			{
				var method = component.GetType().GetMethod(callback, Members, null, new[] { argument.GetType() }, null);
				method?.Invoke(component, new[] { argument });
			}
		}

		/// <summary>
		/// The cars of the battle: each one's unit, team, car, hit points, lives and state, what
		/// its turret aims at; for the player's own car, its driving input too; then the pickables.
		/// </summary>
		private void PrintCars()
		{
			var cars = CarScript.PlayersList.OrderBy(c => c.Team).ThenBy(c => c.UnitId).ToList();
			if (cars.Count == 0)
				_output.WriteLine("no cars");
			foreach (var car in cars)
			{
				var line = string.Format(CultureInfo.InvariantCulture, "{0} (unit {1}, {2}, {3}): {4}/{5} hp", NameOf(car), car.UnitId, car.Team,
					car.CurrentCarId, Mathf.RoundToInt(car.damageable.hitpoints), Mathf.RoundToInt(car.damageable.maxHitpoints));
				if (car.damageable.barierPoints > 0)
					line += string.Format(CultureInfo.InvariantCulture, " +{0} barrier", Mathf.RoundToInt(car.damageable.barierPoints));
				line += car.damageable.isAlive ? ", alive" : ", destroyed";
				// A car the game made itself (tutorial, debug scene) keeps its unlimited lives.
				if (car.Lives != int.MaxValue)
					line += ", " + car.Lives + (car.Lives == 1 ? " life" : " lives");
				if (car.WeaponController.targetCar != null)
					line += ", aims at " + NameOf(car.WeaponController.targetCar) + (car.WeaponController.IsShooting ? " and fires" : string.Empty);
				if (car.currentEffects.Count > 0)
					line += ", effects " + string.Join(" ", car.currentEffects.Select(e => e.type));
				if (car.IsMainPlayer)
				{
					var vehicle = car._vehicleController;
					line += string.Format(CultureInfo.InvariantCulture, ", throttle {0} steer {1}", vehicle.throttleInput, vehicle.steerInput);
				}
				_output.WriteLine(line);
			}
			// The pickables lying about, as Type[i] finds them.
			var pickables = LiveComponents().OfType<PickupItem>().Where(p => p.gameObject.activeInHierarchy).ToList();
			for (var i = 0; i < pickables.Count; i++)
			{
				var pickable = pickables[i];
				_output.WriteLine(string.Format(CultureInfo.InvariantCulture, "PickupItem[{0}]: {1}{2}", i, pickable._pickableType, pickable.IsPickedUp ? ", taken" : string.Empty));
			}
		}

		private static string NameOf(CarScript car)
		{
			var data = car.PhotonView.instantiationData;
			var name = data != null && data.Length > 4 ? data[4] as string : null;
			if (car.IsMainPlayer)
				return string.IsNullOrEmpty(name) ? "you" : name + " (you)";
			return string.IsNullOrEmpty(name) ? car.name : name;
		}
	}
}

// The player's part: reads a line, does what a player would (press a screen's button, or call the
// handler it is wired to; type into a field; wait), runs the frames that follow, and prints the open
// screens with their texts and values on request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public partial class Player
	{
		private const float SettleSeconds = 1f;
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private readonly TextWriter _output;

		public Player(TextWriter output)
		{
			_output = output;
		}

		/// <summary>
		/// Does one line; false once the player quits.
		/// </summary>
		public bool Do(string line)
		{
			var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return true;
			try
			{
				switch (words[0])
				{
					case "screens":
						PrintScreens(words.Length > 1 ? words[1] : null);
						break;
					case "click":
						Click(words[1], words.Length > 2 ? words[2] : null);
						break;
					case "type":
						Type(words[1], words.Length > 2 ? words[2] : string.Empty);
						break;
					case "wait":
						HeadlessPlayer.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
						break;
					case "quit":
						return false;
					case "cars":
					case "mode":
					case "press":
					case "release":
					case "trigger":
					case "ram":
					case "drop":
					case "gui":
						DoInBattle(words);
						break;
					default:
						_output.WriteLine("? commands: screens [Type] | click Type[i].button | click Type[i].Method [args] | type Type.field text | wait seconds | cars | mode GameMode | press/release Type[i].button | trigger Type[i] Type[j]|you | ram you|unit you|unit speed | drop | gui Type label | quit");
						break;
				}
			}
			catch (Exception e)
			{
				var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				_output.WriteLine("! " + error.GetType().Name + ": " + error.Message);
			}
			return true;
		}

		/// <summary>
		/// The battle's commands (Player.Battle.cs).
		/// </summary>
		partial void DoInBattle(string[] words);

		private static IEnumerable<Component> LiveComponents()
		{
			return HeadlessPlayer.Roots.ToList().SelectMany(root => root.GetComponentsInChildren<Component>(true));
		}

		/// <summary>
		/// The component of that type, the one shown first; "Type[i]" is the i-th (from 0) of them,
		/// the shown ones first, each group in the order they were made.
		/// </summary>
		private static Component Find(string typeName)
		{
			var index = 0;
			var bracket = typeName.IndexOf('[');
			if (bracket >= 0)
			{
				index = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']'), CultureInfo.InvariantCulture);
				typeName = typeName.Substring(0, bracket);
			}
			var found = LiveComponents().Where(c => c.GetType().Name == typeName)
				.OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).ToList();
			if (index >= found.Count)
				throw new ArgumentException(found.Count == 0 ? "no " + typeName + " in the game" : "only " + found.Count + " " + typeName + " in the game");
			return found[index];
		}

		/// <summary>
		/// Presses the button that the component's field (or property) holds, or else calls the
		/// component's method of that name, public or not, as the button wired to it would.
		/// </summary>
		private void Click(string target, string arguments)
		{
			var dot = target.LastIndexOf('.');
			var component = Find(target.Substring(0, dot));
			var name = target.Substring(dot + 1);
			var values = arguments == null ? new string[0] : arguments.Split(' ');
			// Input goes through the event system: while it is off (as during the crate's spin), a
			// press does nothing.
			if (EventSystem.current == null)
				throw new InvalidOperationException("input is blocked: no event system is on");

			object result = null;
			var button = values.Length == 0 ? ButtonOf(component, name) : null;
			if (button != null)
			{
				if (!button.gameObject.activeInHierarchy)
					throw new InvalidOperationException(name + " is not shown");
				var menuButton = button as MenuButton;
				if (menuButton != null)
					menuButton.OnClick();
				else
					((Button)button).onClick.Invoke();
			}
			else
			{
				var method = component.GetType().GetMethods(Members)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == values.Length)
					?? throw new ArgumentException(component.GetType().Name + " has no button or method " + name + " taking " + values.Length + " arguments");
				var parameters = method.GetParameters().Select((p, i) => Convert(values[i], p.ParameterType)).ToArray();
				result = method.Invoke(component, parameters);
			}
			HeadlessPlayer.Advance(SettleSeconds);
			_output.WriteLine("ok" + (result != null ? " -> " + result : string.Empty));
		}

		/// <summary>
		/// The Button or MenuButton that the component's field or property of that name holds.
		/// </summary>
		private static Component ButtonOf(Component component, string name)
		{
			for (var type = component.GetType(); type != null; type = type.BaseType)
			{
				var field = type.GetField(name, Members | BindingFlags.DeclaredOnly);
				var property = field == null ? type.GetProperty(name, Members | BindingFlags.DeclaredOnly) : null;
				if (field == null && property == null)
					continue;
				var value = field != null ? field.GetValue(component) : property.GetIndexParameters().Length == 0 ? property.GetValue(component) : null;
				return value as MenuButton ?? (Component)(value as Button);
			}
			return null;
		}

		private static object Convert(string value, System.Type type)
		{
			if (type.IsEnum)
				return Enum.Parse(type, value);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private void Type(string target, string text)
		{
			var dot = target.LastIndexOf('.');
			var component = Find(target.Substring(0, dot));
			var field = component.GetType().GetField(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var input = field.GetValue(component);
			var inputField = input as InputField;
			if (inputField != null)
				inputField.text = text;
			else
				((TMP_InputField)input).text = text;
			HeadlessPlayer.Advance(SettleSeconds);
			_output.WriteLine("ok");
		}

		/// <summary>
		/// Each visible screen (or only those of the type named), bottom up, with what it shows:
		/// texts (rich-text tags dropped, a sprite as [name]), sliders, toggles, input fields and
		/// buttons, under the object that holds them; the game's own components (widgets, items) head
		/// what they hold.
		/// </summary>
		private void PrintScreens(string typeName)
		{
			var gui = ContainerHolder.Container.Resolve<Gui>();
			foreach (var screen in gui.VisibleScreens.Where(s => typeName == null || s.GetType().Name == typeName))
			{
				_output.WriteLine("== " + screen.GetType().Name);
				for (var i = 0; i < screen.transform.childCount; i++)
					Print(screen.transform.GetChild(i), 1);
			}
		}

		private void Print(Transform node, int depth)
		{
			var lines = Describe(node, depth);
			foreach (var line in lines)
				_output.WriteLine(line);
		}

		private static List<string> Describe(Transform node, int depth)
		{
			var lines = new List<string>();
			if (!node.gameObject.activeSelf)
				return lines;
			var values = new List<string>();
			var ownComponent = false;
			foreach (var component in node.GetComponentsInChildren<Component>(true).Where(c => c.transform == node))
			{
				var behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.enabled)
					continue;
				ownComponent |= component.GetType().Assembly == typeof(Gui).Assembly;
				var value = ValueOf(component);
				if (value != null)
					values.Add(value);
			}
			var children = new List<string>();
			for (var i = 0; i < node.childCount; i++)
				children.AddRange(Describe(node.GetChild(i), depth + 1));
			if (values.Count > 0 || ownComponent && children.Count > 0)
				lines.Add(new string(' ', depth * 2) + node.name + (values.Count > 0 ? ": " + string.Join(", ", values) : string.Empty));
			else
				children = children.Select(line => line.Substring(2)).ToList();
			lines.AddRange(children);
			return lines;
		}

		private static string ValueOf(Component component)
		{
			var text = component as Text;
			var tmp = component as TMP_Text;
			var slider = component as Slider;
			var toggle = component as Toggle;
			var inputField = component as InputField;
			var tmpInput = component as TMP_InputField;
			if (text != null)
				return string.IsNullOrEmpty(text.text) ? null : "\"" + Plain(text.text) + "\"";
			if (tmp != null)
				return string.IsNullOrEmpty(tmp.text) ? null : "\"" + Plain(tmp.text) + "\"";
			if (slider != null)
				return "slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
			if (toggle != null)
				return toggle.isOn ? "[x]" : "[ ]";
			if (inputField != null)
				return "input \"" + inputField.text + "\"";
			if (tmpInput != null)
				return "input \"" + tmpInput.text + "\"";
			if (component is Button)
				return "[button]";
			return null;
		}

		/// <summary>
		/// The text without its rich-text tags; a sprite shows as its name in brackets.
		/// </summary>
		private static string Plain(string text)
		{
			text = Regex.Replace(text, "<sprite name=\"?([^\">]+)\"?>", "[$1]");
			text = Regex.Replace(text, "<br>|\n", " ");
			return Regex.Replace(text, "<[^>]*>", string.Empty).Trim();
		}
	}
}
